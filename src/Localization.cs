using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts in English and Chinese, read from Localization.txt, which ships inside the
/// game's assembly. Chinese is used when the system language is Chinese.
/// </summary>
public static class Localization {
	public const string LANGUAGE_CN = "CN";
	public const string LANGUAGE_EN = "EN";

	private static Dictionary<string, string[]> mTexts;

	public static string GetLanguage () {
		SystemLanguage language = Application.systemLanguage;
		bool isChinese = language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;
		return isChinese ? LANGUAGE_CN : LANGUAGE_EN;
	}

	/// <summary>
	/// An unknown key is given back as it is, so a missing text shows up on screen.
	/// </summary>
	public static string GetText (string pKey) {
		string[] texts;
		if (!Texts.TryGetValue(pKey, out texts)) {
			return pKey;
		}
		return GetLanguage() == LANGUAGE_CN ? texts[1] : texts[0];
	}

	private static Dictionary<string, string[]> Texts {
		get {
			if (mTexts == null) {
				mTexts = new Dictionary<string, string[]>();
				using (Stream stream = typeof(Localization).Assembly.GetManifestResourceStream("Localization.txt"))
				using (StreamReader reader = new StreamReader(stream)) {
					string line;
					while ((line = reader.ReadLine()) != null) {
						string[] parts = line.Split('\t');
						if (parts.Length == 3 && !line.StartsWith("#")) {
							mTexts[parts[0]] = new string[] { parts[1], parts[2] };
						}
					}
				}
			}
			return mTexts;
		}
	}
}
