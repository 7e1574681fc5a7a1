/*
 * Localizes menu screens through shared static state: the chosen language, one title font asset
 * and material, and a table from text ids to strings. Each screen registers itself in Start,
 * resolves the language once (saved preference first, otherwise the system language), loads fonts
 * and text, and then rewrites its SpriteText children. ChangeLanguage saves the new choice,
 * reloads the fonts and table, and refreshes every registered screen. Persian entries can be
 * reshaped with ArabicFixer, and their Arabic-Indic placeholder digits are turned back into ASCII
 * placeholders.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ArabicSupport;

public class MenuBaseScreen : PlayMotionBehaviour {
	private const string Key_LanguageSelected = "Selected Language";

	protected static MenuController m_menuController;

	/// <summary>
	/// None means "not resolved yet"; once any other value is set, SetLaugaugeAndLoadAssets returns
	/// at once, so the load runs only on the first Start.
	/// </summary>
	private static eLanguages m_eLanguage = eLanguages.None;
	private static TextAsset m_fontAsset;
	private static Material m_fontMaterial;
	private static Dictionary<string, MultilangualDataItem> m_dictMultilangualDataItems = new Dictionary<string, MultilangualDataItem> ();
	/// <summary>
	/// Screens add themselves in Start and remove themselves in OnDestroy, so ChangeLanguage
	/// reaches only live screens.
	/// </summary>
	private static List<MenuBaseScreen> m_lstMenuScreens = new List<MenuBaseScreen>();

	protected virtual void Awake () {
		base.Awake ();

		// The controller reference is static, so the first screen that finds an object named
		// "MenuController" caches it for all screens; if none is found, the next Awake tries
		// again.
		if (m_menuController == null) {
			GameObject m_controllerObject = GameObject.Find ("MenuController");
			if (m_controllerObject != null)
				m_menuController = m_controllerObject.GetComponent<MenuController> ();
		}
	}

	protected virtual void Start () {
		base.Start ();

		m_lstMenuScreens.Add (this);

		// This must run before the text pass below, which reads the static font fields and text
		// table.
		SetLaugaugeAndLoadAssets ();

		ChangeTextOfAllSpriteTextObjects ();
	}

	protected virtual void Update () {
		base.Update ();
	}

	void OnDestroy () {
		m_lstMenuScreens.Remove (this);
	}

	public static eLanguages SelectedLanguage {
		get {
			return m_eLanguage;
		}
		// The enum name is saved so that Enum.Parse can restore it on a later run; setting this
		// alone does not reload any assets.
		set {
			m_eLanguage = value;
			CustomPlayerPref.SetString (Key_LanguageSelected, m_eLanguage.ToString ());
		}
	}

	protected MenuController MenuControllerObject {
		get {
			return m_menuController;
		}
	}

	/// <summary>
	/// Only the eight system languages listed here are mapped; any other falls back to English, so
	/// Hindi and Persian are reached only through a saved choice or ChangeLanguage.
	/// </summary>
	private static void SelectDefaultLangauage () {
		eLanguages eLanguage = eLanguages.English;
		SystemLanguage sysLanguage = Application.systemLanguage;
		switch (sysLanguage) {
		case SystemLanguage.English:
			eLanguage = eLanguages.English;
			break;
		case SystemLanguage.French:
			eLanguage = eLanguages.French;
			break;
		case SystemLanguage.Spanish:
			eLanguage = eLanguages.Spanish;
			break;
		case SystemLanguage.German:
			eLanguage = eLanguages.German;
			break;
		case SystemLanguage.Italian:
			eLanguage = eLanguages.Italian;
			break;
		case SystemLanguage.Russian:
			eLanguage = eLanguages.Russian;
			break;
		case SystemLanguage.Japanese:
			eLanguage = eLanguages.Japanese;
			break;
		case SystemLanguage.Portuguese:
			eLanguage = eLanguages.Portuguese;
			break;
		default:
			eLanguage = eLanguages.English;
			break;
		}

		SelectedLanguage = eLanguage;
		ChangeLanguageAndLoadAssets ();
	}

	private static void ChangeLanguageAndLoadAssets () {
		LoadFontAssets ();
		LoadMultilangualDataItems ();
	}

	private static void LoadMultilangualDataItems () {
		// A fresh table is built on every load; Dictionary.Add throws if the file holds the same
		// key twice.
		m_dictMultilangualDataItems = new Dictionary<string, MultilangualDataItem> ();
		// The resource name is the enum name, for example French gives "data/multilangual/French".
		TextAsset asset = (TextAsset)Resources.Load ("data/multilangual/" + SelectedLanguage.ToString ());
		string[] strArray = asset.text.Split ('\n');
		for (int nIndex = 0; nIndex < strArray.Length; nIndex ++) {
			if (strArray [nIndex].Trim () == string.Empty || strArray [nIndex].StartsWith ("#"))
				continue;

			// Lines are split on '~' as key~text with an optional third flag; for example
			// "btn_play~Play" stores "Play" under "btn_play", and a line with no '~' is skipped.
			string[] values = strArray [nIndex].Trim ().Split ('~');
			if (values.Length > 1) {
				MultilangualDataItem item;
				if (SelectedLanguage == eLanguages.Persian) {
					bool reverse = false;
					// A third field of exactly "1" turns on ArabicFixer reshaping and is stored as
					// the item's reverse flag.
					if (values.Length > 2 && values [2].Trim () == "1")
						reverse = true;
					string text = values [1].Trim ();
					if (reverse)
						text = ArabicFixer.Fix (text);
                    // This runs after reshaping, so the placeholders end up with ASCII digits
                    // whether or not Fix ran.
                    text = text.Replace("{٠}", "{0}");
                    text = text.Replace("{١}", "{1}");
                    text = text.Replace("{٢}", "{2}");
                    item = new MultilangualDataItem(text, reverse);
				} else {
					item = new MultilangualDataItem (values [1].Trim ());
				}
				m_dictMultilangualDataItems.Add (values [0].Trim (), item);
			}
		}
	}

	/// <summary>
	/// Fonts are chosen by script. The six Latin-script languages share one set, and None or any
	/// unlisted value also gets Latin.
	/// </summary>
	private static void LoadFontAssets () {
		switch (SelectedLanguage) {
		case eLanguages.English:
		case eLanguages.French:
		case eLanguages.Spanish:
		case eLanguages.German:
		case eLanguages.Italian:
		case eLanguages.Portuguese:
			m_fontAsset = (TextAsset)Resources.Load ("font/latin/title_ta");
			m_fontMaterial = (Material)Resources.Load ("font/latin/title_mat");
			break;
		case eLanguages.Russian:
			m_fontAsset = (TextAsset)Resources.Load ("font/cyrillic/title_ta");
			m_fontMaterial = (Material)Resources.Load ("font/cyrillic/title_mat");
			break;
		case eLanguages.Hindi:
			m_fontAsset = (TextAsset)Resources.Load ("font/devanagari/title_ta");
			m_fontMaterial = (Material)Resources.Load ("font/devanagari/title_mat");
			break;
		case eLanguages.Japanese:
			m_fontAsset = (TextAsset)Resources.Load ("font/cjk/title_ta");
			m_fontMaterial = (Material)Resources.Load ("font/cjk/title_mat");
			break;
		case eLanguages.Persian:
			m_fontAsset = (TextAsset)Resources.Load ("font/arabic/title_ta");
			m_fontMaterial = (Material)Resources.Load ("font/arabic/title_mat");
			break;
		default:
			m_fontAsset = (TextAsset)Resources.Load ("font/latin/title_ta");
			m_fontMaterial = (Material)Resources.Load ("font/latin/title_mat");
			break;
		}
	}

	private void ChangeTextOfAllSpriteTextObjects () {
		SpriteText[] spriteTexts = GetComponentsInChildren<SpriteText> (true);
		foreach (SpriteText spriteText in spriteTexts) {
			// Only sprites whose current font is named "title_ta" get the language font, so
			// sprites using any other font are left alone.
			if (spriteText.font != null && spriteText.font.name == "title_ta")
				spriteText.SetFont (m_fontAsset, m_fontMaterial);

			MultilangualDataItem item;
			// The key is the child GameObject's name. Children with no entry keep their text, and
			// a Size of 0 leaves the character size unchanged.
			m_dictMultilangualDataItems.TryGetValue (spriteText.gameObject.name, out item);
			if (item != null) {
				spriteText.Text = item.Text;
				if (item.Size > 0)
					spriteText.SetCharacterSize (item.Size);
			}
		}
	}

	/// <summary>
	/// Unlike the children pass, the font is swapped only when a text entry exists for the object's
	/// name.
	/// </summary>
	protected void ChangeTextOfObject (GameObject obj) {
		SpriteText spriteText = obj.GetComponent<SpriteText> ();

		MultilangualDataItem item;
		m_dictMultilangualDataItems.TryGetValue (obj.name, out item);
		if (item != null) {
			if (spriteText.font.name == "title_ta")
				spriteText.SetFont (m_fontAsset, m_fontMaterial);
			spriteText.Text = item.Text;
			if (item.Size > 0)
				spriteText.SetCharacterSize (item.Size);
		}
	}

	/// <summary>
	/// This is the same as the overload above, but the lookup uses text_id instead of the object's
	/// name.
	/// </summary>
	protected void ChangeTextOfObject (GameObject obj, string text_id) {
		SpriteText spriteText = obj.GetComponent<SpriteText> ();

		MultilangualDataItem item;
		m_dictMultilangualDataItems.TryGetValue (text_id, out item);
		if (item != null) {
			if (spriteText.font.name == "title_ta")
				spriteText.SetFont (m_fontAsset, m_fontMaterial);
			spriteText.Text = item.Text;
			if (item.Size > 0)
				spriteText.SetCharacterSize (item.Size);
		}
	}

	/// <summary>
	/// The given text is set as is, with no table lookup; only the font is localized.
	/// </summary>
	protected void ChangeTextOfObject (SpriteText obj, string text) {
		if (obj.font.name == "title_ta")
			obj.SetFont (m_fontAsset, m_fontMaterial);
		obj.Text = text;
	}

	/// <summary>
	/// This returns an empty string for a null or empty id and for an unknown id, so callers never
	/// get null.
	/// </summary>
	protected string GetTextById (string text_id) {
		if (string.IsNullOrEmpty (text_id))
			return string.Empty;
		
		MultilangualDataItem item;
		m_dictMultilangualDataItems.TryGetValue (text_id, out item);
		if (item == null)
			return string.Empty;
		
		return item.Text;
	}

	public static void SetLaugaugeAndLoadAssets () {
		if (SelectedLanguage != eLanguages.None)
			return;

		string strLanguage = CustomPlayerPref.GetString (Key_LanguageSelected, eLanguages.None.ToString ());
		// The default "None" comes back when nothing is saved, and that sends control to
		// system-language detection.
		m_eLanguage = (eLanguages) Enum.Parse (typeof(eLanguages), strLanguage);
		if (m_eLanguage == eLanguages.None) {
			SelectDefaultLangauage ();
		} else {
			ChangeLanguageAndLoadAssets ();
		}
	}

	public static void ChangeLanguage (eLanguages lang) {
		SelectedLanguage = lang;
		ChangeLanguageAndLoadAssets ();

		// Screens created later are not in this loop; they pick up the new language in their own
		// Start.
		foreach (MenuBaseScreen screen in m_lstMenuScreens)
			screen.ChangeTextOfAllSpriteTextObjects ();
	}

	public static string GetTextByTextID (string text_id) {
		if (string.IsNullOrEmpty (text_id))
			return string.Empty;
		
		MultilangualDataItem item;
		m_dictMultilangualDataItems.TryGetValue (text_id, out item);
		if (item == null)
			return string.Empty;
		
		return item.Text;
	}

	public static void ChangeSpriteFont (SpriteText obj) {
		// If the sprite already uses the loaded font asset, nothing is changed.
		if (obj.font == m_fontAsset)
			return;

		if (obj.font.name == "title_ta")
			obj.SetFont (m_fontAsset, m_fontMaterial);
	}

	/// <summary>
	/// Holds one entry's text, an optional character size and the reshaping flag; the table code
	/// reads only Text and Size.
	/// </summary>
	private class MultilangualDataItem {
		private string m_strText;
		private float m_fSize;
		private bool m_reverse;

		public MultilangualDataItem (string text) {
			m_strText = text;
			m_fSize = 0;
			m_reverse = false;
		}

		public MultilangualDataItem (string text, bool reverse) {
			m_strText = text;
			m_fSize = 0;
			m_reverse = reverse;
		}

		public MultilangualDataItem (string text, float size) {
			m_strText = text;
			m_fSize = size;
			m_reverse = false;
		}

		public string Text {
			get {
				return m_strText;
			}
			set {
				m_strText = value;
			}
		}

		public float Size {
			get {
				return m_fSize;
			}
		}

		public bool Reverse {
			get {
				return m_reverse;
			}
		}
	}
}
