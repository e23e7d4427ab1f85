/*
 * Adds a button to a signup menu when an option is set. The button opens a web address that is
 * read from the first line of a text file in the streaming assets folder.
 */
using UnityEngine;
using System;
using System.IO;

public class PurchaseGuideButton : MonoBehaviour 
{
	[Localizable]
	public const string kPurchaseGuideKey = "Purchase Guide";
	public const string kUrlFilePath = "PurchaseGuideURL.txt";
	
	[SerializeField] protected SystemGUIMenuSignup m_menu;
	[SerializeField] protected OptionBool m_showButtonOption;
	
	string m_purchaseGuideURL;
	
	protected void Button()
	{
		// The URL opens only when the button is clicked and the internet check also returns true.
		if (GUILayout.Button(LocalText.Get(kPurchaseGuideKey)) && InternetChecker.TellMeIfTheresInternetAndShowAnAlertIfNot())
		{
			Application.OpenURL(m_purchaseGuideURL);
		}
	}
	
	protected void Awake()
	{
		if (m_showButtonOption.Value)
		{
			string fullPath = System.IO.Path.Combine(Paths.StreamingAssetsPath, kUrlFilePath);
			FileInfo file = new FileInfo(fullPath);
			
			if (!file.Exists) 
			{
				Debug.Log ("No URL file found at: " + fullPath);
				return;
			}
			
			StreamReader reader = file.OpenText();
			
			m_purchaseGuideURL = reader.ReadLine();
			
			reader.Close();
			
			// If the file has no first line, or that line has no "http" anywhere in it, no button
			// is added.
			if (m_purchaseGuideURL == null || m_purchaseGuideURL.IndexOf("http") < 0) 
			{
				Debug.LogWarning ("URL found, but is not a web address.");
				return;
			}
			
			m_menu.menu.AddButton(new SystemGUIMenu.MenuButtonDrawFunction(Button), m_menu.drawOrder);
		}
	}
}
