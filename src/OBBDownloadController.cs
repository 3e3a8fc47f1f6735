using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniLinq;
using System.Collections;

public class OBBDownloadController : MonoBehaviour 
{

	[System.Serializable]
	public struct LocalizedString
	{
		public SystemLanguage language;
		public string text;
	}

	[SerializeField]
	string nextLevelName;

    [SerializeField]
	LocalizedString[] detailText;

	[SerializeField]
	LocalizedString[] titleText;

	[SerializeField]
	LocalizedString[] acceptText;

	void Start()
	{
		#if UNITY_ANDROID
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		if (expPath == null)
		{

			Prime31.EtceteraAndroid.showAlert (
					LocalizedText(titleText),
					LocalizedText(detailText), 
					LocalizedText(acceptText)
			);

		}
		else
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath == null)
			{
				GooglePlayDownloader.FetchOBB();
				StartCoroutine(LoadLevel(expPath, this.nextLevelName));
			}
			else
			{
                try
                {
				    using (FileStream fs = File.OpenRead(mainPath)) 
                    {
                        
                    }
                }
                catch (System.Exception ex)
                {
                    Prime31.EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClicked;
		            Prime31.EtceteraAndroidManager.alertCancelledEvent += AlertCancelled;
             
			        Prime31.EtceteraAndroid.showAlert (
					            LocalizedText(titleText),
					            LocalizedText(detailText), 
					            LocalizedText(acceptText)
			                );
                                    
                    return;
                }
                 
                 SceneManager.LoadScene(this.nextLevelName);
            }
		}
		#endif
	}

    private void AlertButtonClicked(string buttonText)
    {
        Application.Quit();
    }
    private void AlertCancelled()
    {
        Application.Quit();
    }

	string LocalizedText(LocalizedString[] localizedStrings)
	{
		var language  = Locale.PreferredLanguage(localizedStrings.Select(l => l.language), true);
		var localized = localizedStrings.First(l => l.language == language);
		return localized.text;
	}

    IEnumerator LoadLevel(string expansionFilePath, string levelName)
    {
        string mainPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
        while (mainPath == null)
        {
            yield return null;
            mainPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
        }
        #if UNITY_ANDROID

			string URL = "file://" + mainPath;
			WWW download = WWW.LoadFromCacheOrDownload(URL, 0);            
			
			yield return download;
			
			if (download.error != null)
			{               
				 Debug.Log("Storage is not available LoadLevel!");
				 Prime31.EtceteraAndroid.showAlert (
					LocalizedText(titleText),
					LocalizedText(detailText), 
					LocalizedText(acceptText)
			     );
			}
			else
			{
                 SceneManager.LoadScene(levelName);
			}						
		#endif
    }
}
