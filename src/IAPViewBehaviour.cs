/*
 * Drives an in-app purchase panel. It fills the price label from the store product, fades the
 * panel in and out with Go tweens, and puts a parents riddle prefab in front of buying.
 * BeginPurchase shows the riddle and hides the panel. The riddle or its close button then calls
 * DidAuthorizePurchase or DidCloseParentsLock on this object by name, and an authorization fades
 * the panel back in and runs MakePurchase. While the panel or riddle is up, input is switched off;
 * switching it back on restores the game's input and sends the back button to the start screen.
 */
using System.Collections;
using com.eltetro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Handles basic animation and logic for displaying an in-app purchase.
/// </summary>
public class IAPViewBehaviour : MonoBehaviour
{
    private const float fadeDuration = 0.5f;

    /// <summary>
    /// Group that all animations and interaction flags are applied to.
    /// </summary>
    [SerializeField]
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Text that displays the price of the app.
    /// </summary>
    [SerializeField]
    private Text priceText;

    [SerializeField]
    private string productID;

    /// <summary>
    /// Holds the purchase buttons. FadeLoadingIndicatorIn fades this group to zero, and FadeOut
    /// restores its full alpha and raycasts.
    /// </summary>
    [SerializeField]
    private CanvasGroup interactionsCanvasGroup;

    [SerializeField]
    private LoadingIndicator loadingIndicator;

    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// This is serialized, but Start replaces it with a newly added component.
    /// SetInputSystemsStateEnabled then swaps its OnReturn between ReturnToIntro and FadeOut.
    /// </summary>
    [SerializeField]
    private AndroidBackButtonBehaviour backButton;

    /// <summary>
    /// Handle to the locale change coroutine.
    /// </summary>
    private Coroutine priceTextCoroutine;

    /// <summary>
    /// The riddle on screen is kept so a repeated BeginPurchase can destroy the old one and the
    /// riddle callbacks can remove it.
    /// </summary>
    private ParentsRiddle activeParentsRiddle;

    /// <summary>
    /// Start the asynchronous setting of prices and register an event for when locale changes.
    /// </summary>
    private void Start()
    {
        this.priceTextCoroutine = this.StartCoroutine(this.SetText());
        Locale.LocaleChanged += this.LocaleChanged;

        this.backButton = this.gameObject.AddComponent<AndroidBackButtonBehaviour>();
        if (this.backButton)
        {
            this.backButton.OnReturn = this.ReturnToIntro;
        }
    }

    /// <summary>
    /// Make sure events aren't callen.
    /// </summary>
    private void OnDestroy()
    {
        Locale.LocaleChanged -= this.LocaleChanged;
        // Restores input in case the object is destroyed while the panel or riddle had it switched
        // off.
        this.SetInputSystemsStateEnabled(true);
    }

    /// <summary>
    /// Called when locale changes. Kills the existing locale change coroutine and begins a new one.
    /// </summary>
    private void LocaleChanged()
    {
        if (this.priceTextCoroutine != null)
        {
            this.StopCoroutine(this.priceTextCoroutine);
        }

        this.priceTextCoroutine = this.StartCoroutine(this.SetText());
    }

    public void ReturnToIntro()
    {
        GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.RELOAD_START_SCREEN);
    }

    /// <summary>
    /// Sets the price text from its product's localized price. Not guaranteed to execute successfully.
    /// </summary>
    /// <returns>Enumeration.</returns>
    private IEnumerator SetText()
    {
        var purchaseSettings = AppSettings.GetSettingOfType<PurchasesSettings>();
        Product product = purchaseSettings.ProductWithID(this.productID);
        // The product may not be available yet, so the lookup is retried at the end of each frame;
        // the loop ends only when a product is found or the coroutine is stopped.
        while (product == null)
        {
            yield return new WaitForEndOfFrame();
            product = purchaseSettings.ProductWithID(this.productID);
        }

        this.priceText.text = product.metadata.localizedPriceString;
    }

    /// <summary>
    /// Shows the IAP UI.
    /// </summary>
    [ContextMenu("FadeIn")]
    public void FadeIn()
    {
        // Switching input off first also points the back button at FadeOut, so back closes the
        // panel instead of leaving the scene.
        this.SetInputSystemsStateEnabled(false);
        Go.to(
            canvasGroup,
            fadeDuration,
            new GoTweenConfig().floatProp("alpha", 1f).onComplete(endTween =>
            {
            }));

        // Raycasts and interaction switch on at once rather than when the tween completes, so the
        // panel can be clicked while still fading in.
        this.canvasGroup.blocksRaycasts = true;
        this.canvasGroup.interactable = true;
        this.closeButton.interactable = true;
    }

    /// <summary>
    /// Hides the IAP UI.
    /// </summary>
    [ContextMenu("FadeOut")]
    public void FadeOut()
    {
        this.FadeOut(() =>
        {
            this.SetInputSystemsStateEnabled(true);
        });
    }

    private void FadeOut(System.Action completition)
    {
        // Input comes back at the start of the fade; the completion callback runs only after the
        // 0.5 s tween ends.
        this.SetInputSystemsStateEnabled(true);

        Go.to(
            canvasGroup,
            fadeDuration,
            new GoTweenConfig().floatProp("alpha", 0f).onComplete(endTween =>
            {
                completition();
            }));

        this.canvasGroup.blocksRaycasts = false;
        this.canvasGroup.interactable = false;
        this.loadingIndicator.enabled = false;
        // Resets what FadeLoadingIndicatorIn leaves behind, so the next FadeIn shows the purchase
        // buttons again.
        this.interactionsCanvasGroup.alpha = 1f;
        this.interactionsCanvasGroup.blocksRaycasts = true;
        this.closeButton.interactable = false;
    }

    /// <summary>
    /// Kick-off the purchase process.
    /// </summary>
    public void BeginPurchase()
    {
        var parentsLockPrefab = Resources.Load<GameObject>("ui/ParentsRiddle");
        GameObject parentsLock = GameObject.Instantiate(parentsLockPrefab);
        var anchor = Camera.main.gameObject.transform.FindChild("anchorMC");
        parentsLock.transform.SetParent(anchor);
        parentsLock.transform.localScale = Vector3.one;
        parentsLock.transform.localPosition = new Vector3(0, 0, 60);
        parentsLock.SetActive(true);

        ParentsRiddle parentsRiddleBehaviour = parentsLock.GetComponentInChildren<ParentsRiddle>();

        if (this.activeParentsRiddle != null)
        {
            GameObject.Destroy(this.activeParentsRiddle.gameObject);
        }

        this.activeParentsRiddle = parentsRiddleBehaviour;

        // The riddle is given this object and the method name DidAuthorizePurchase; the close
        // button gets DidCloseParentsLock.
        parentsRiddleBehaviour.target = this.gameObject;
        parentsRiddleBehaviour.message = "DidAuthorizePurchase";

        var closeButton = parentsLock.transform.FindChild("close.button");
        tk2dButton closeTk2dButton = closeButton.GetComponent<tk2dButton>();
        closeTk2dButton.targetObject = this.gameObject;
        closeTk2dButton.messageName = "DidCloseParentsLock";

        // FadeOut turns input back on, so it is switched off again afterwards; swapping these two
        // calls would leave game input live under the riddle.
        this.FadeOut(() =>
        {
        });
        this.SetInputSystemsStateEnabled(false);
    }

    private IEnumerator TestRiddleSolve(GameObject lockGameObject)
    {
        yield return new WaitForSeconds(2f);
        GameObject.Destroy(lockGameObject);
        this.FadeIn();
        this.SetInputSystemsStateEnabled(false);
        this.BeginPurchaseCoroutine();
    }

    private void DidAuthorizePurchase(bool authorized)
    {
        // The riddle is removed whatever the answer. On a refusal the panel stays hidden and input
        // returns to the game.
        Destroy(this.activeParentsRiddle.gameObject);
        if (authorized)
        {
            this.SetInputSystemsStateEnabled(false);
            this.FadeIn();
            this.BeginPurchaseCoroutine();
        }
        else
        {
            this.SetInputSystemsStateEnabled(true);
        }
    }

    private void DidCloseParentsLock()
    {
        Destroy(this.activeParentsRiddle.gameObject);
        this.SetInputSystemsStateEnabled(true);
    }

    private void BeginPurchaseCoroutine()
    {
        this.StartCoroutine(this.MakePurchase());
    }

    /// <summary>
    /// Utilization of <see cref="PurchasesSettings"/> is done from here on out.
    /// </summary>
    /// <returns>Enumeration.</returns>
    private IEnumerator MakePurchase()
    {
        // Buttons are hidden and the loading dots shown before Buy is called. After the value Buy
        // returns has been yielded, the public FadeOut hides the panel and restores input once its
        // tween ends.
        yield return this.StartCoroutine(this.FadeLoadingIndicatorIn());
        var result = AppSettings.GetSettingOfType<PurchasesSettings>().Buy(this.productID);
        yield return result;
        this.FadeOut();
    }

    /// <summary>
    /// Hides the dots in the interactions canvas group and fades in the loading indicator.
    /// </summary>
    /// <returns>Enumeration.</returns>
    private IEnumerator FadeLoadingIndicatorIn()
    {
        this.interactionsCanvasGroup.blocksRaycasts = false;
        this.closeButton.interactable = false;
        // Waiting for the tween means the loading indicator starts only after the buttons are
        // fully transparent.
        var tween = Go.to(this.interactionsCanvasGroup, fadeDuration, new GoTweenConfig().floatProp("alpha", 0f));
        yield return this.StartCoroutine(tween.waitForCompletion());
        // Enabling the LoadingIndicator runs its OnEnable, which fades it in and starts the dots;
        // FadeOut disables it again.
        this.loadingIndicator.enabled = true;
    }

    /// <summary>
    /// true sends the back button to ReturnToIntro and enables every InputManager and FingerCam
    /// found. false routes back to FadeOut and disables them.
    /// </summary>
    private void SetInputSystemsStateEnabled(bool on)
    {
        if (this.backButton)
        {
            if (on)
            {
                this.backButton.OnReturn = this.ReturnToIntro;
            }
            else
            {
                this.backButton.OnReturn = this.FadeOut;
            }
        }

        var inputManagers = FindObjectsOfType<InputManager>();
        foreach (var inputManager in inputManagers)
        {
            inputManager.enabled = on;
        }

        var cameras = FindObjectsOfType<FingerCam>();
        foreach (var cam in cameras)
        {
            cam.enabled = on;
        }
    }
}
