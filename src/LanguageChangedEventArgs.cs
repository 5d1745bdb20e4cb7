using System;

public class LanguageChangedEventArgs : EventArgs {
	public readonly MageAppUILang PreviousLanguage;
	public readonly MageAppUILang CurrentLanguage;

	public LanguageChangedEventArgs(MageAppUILang previousLanguage, MageAppUILang newLanguage) {
		PreviousLanguage = previousLanguage;
		CurrentLanguage = newLanguage;
	}
}
