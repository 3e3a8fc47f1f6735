// Engine stand-in: UnityEngine.EventSystems.UIBehaviour, the base of the UI components (nothing is drawn).
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Base of the UI components: the engine messages as protected virtual methods, so subclasses
	/// override them and call base. The engine's frame loop finds the most derived one.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour()
		{
		}

		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>Sent when the RectTransform's size changes.</summary>
		protected virtual void OnRectTransformDimensionsChange()
		{
		}

		/// <summary>True when the component is enabled on an active object.</summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
