/*
 * Each enable resets the feedback view with the privacy policy hidden, scrolling off and the
 * button active. Pressing the button shows the policy, enables scrolling and turns off the button
 * and its collider until the next enable.
 */
using UnityEngine;

public class FeedbackViewController : MonoBehaviour
{
	public tk2dUIScrollableArea ScrollView;
	public GameObject PrivacyPolicyView;
	public tk2dBetterButton PrivacyPolicyButton;

	void OnEnable()
	{
		ScrollView.enabled = false;
		PrivacyPolicyView.SetActive(false);
		PrivacyPolicyButton.enabled = true;	
		PrivacyPolicyButton.GetComponent<Collider>().enabled = true;
	}
	
	void ShowPrivacyPolicy()
	{
		ScrollView.enabled = true;
		PrivacyPolicyView.SetActive(true);
		
		//DEACTIVATE THE BUTTON
		PrivacyPolicyButton.enabled = false;
		PrivacyPolicyButton.GetComponent<Collider>().enabled = false;
	}
	
	
	
	void DidPressPrivacyPolicyButton()
	{
		ShowPrivacyPolicy();
	}
	
}
