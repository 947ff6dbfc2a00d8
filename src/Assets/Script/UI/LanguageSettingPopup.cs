/*
 * A language picker in which each button plays a click, marks only the chosen language and sets
 * Localization.language to it.
 */
using UnityEngine;

public class LanguageSettingPopup : MonoBehaviour
{
	// language names as in the header of Localization.csv; checkObjects[i] marks languages[i]
	public string[] languages = { "English", "Korean", "Japanese", "Chinese" };
	public GameObject[] checkObjects;

	public void SetLanguage(string language)
	{
		// Stops at the shorter of the two arrays, so extra languages get no mark and extra check
		// objects are left as they are.
		for (int i = 0; i < languages.Length && i < checkObjects.Length; i++)
		{
			if (checkObjects[i] != null)
			{
				checkObjects[i].SetActive(languages[i] == language);
			}
		}

		// A name missing from languages turns every mark off but is still passed on to
		// Localization.
		Localization.language = language;
	}

	void SelectLanguage(string language)
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		SetLanguage(language);
	}

	public void OnEnglishButtonClicked()
	{
		SelectLanguage("English");
	}

	public void OnKoreanButtonClicked()
	{
		SelectLanguage("Korean");
	}

	public void OnJapaneseButtonClicked()
	{
		SelectLanguage("Japanese");
	}

	public void OnChineseButtonClicked()
	{
		SelectLanguage("Chinese");
	}

	public void OnCloseButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

		SceneSingleton<PopupManager>.Instance.ClosedPopup(gameObject);
		DestroyObject(gameObject);
	}
}
