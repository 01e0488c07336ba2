/*
 * Loads the saved language from PlayerPrefs and, for English, builds a key-to-text table that
 * getTextValue reads afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class DefaultTexts : MonoBehaviour
{
	public static Dictionary<string, string> _dLangEN;
	private static Dictionary<string, int> _dEnumGoal;
	private static Dictionary<string, int> _dEnumAction;
	
	public static string _lang = string.Empty;

	public static void loadTextsByLang()
	{
		_lang = PlayerPrefs.GetString("defaultLanguage", string.Empty);

		switch(_lang)
		{
		case "en":
		{
			// Recreating the table on each call keeps a reload from failing on duplicate keys in
			// Add.
			_dLangEN = new Dictionary<string, string>();
			loadENtexts();
			break;	
		}
		}	
	}


	public static void loadENtexts()
	{
		_dLangEN.Add("tag_name", "value");
	}
	

	
	/// <summary>
	/// Returns "-" when the language is not "en" or the key is absent.
	/// </summary>
	public static string getTextValue(string aValue)
	{
		switch(_lang)
		{
		case "en":
		{
			if(_dLangEN.ContainsKey(aValue)){
				return _dLangEN[aValue];}
			
			break;
		}
		}	
		
		return "-";
	}
}
