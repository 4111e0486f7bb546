/*
 * Keeps the outcome weights of a DiceRoll in step with a settings dictionary. On each
 * settings-changed event it reads name-to-weight pairs from the path and reweights each outcome
 * whose ToString text matches a key.
 */
using System;
using System.Collections.Generic;

public class CloudDiceRoll<T>
    : DiceRoll<T> 
{
    string[] path;

    public CloudDiceRoll(params string[] settingsPath) {
        path = settingsPath;
		FetchSettings.SettingsChangedEvent += SettingChanged;
    }
    ~CloudDiceRoll() {
		FetchSettings.SettingsChangedEvent -= SettingChanged;
    }

    void SettingChanged() {
		Dictionary<string,float> setting = FetchSettings.GetInstance.GetDictionarySetting<float>(null, path);
		if (setting == null) {
			return;
		}

		// Outcomes are copied out first, so weights are changed only after enumeration of this has
		// finished.
		List<string> currentKeys = new List<string>();
		List<T> currentValues = new List<T>();

		foreach (KeyValuePair<float, T> entry in this) {
			if (entry.Value != null) {
				currentKeys.Add(entry.Value.ToString());
			} else {
				currentKeys.Add(null);
			}
			currentValues.Add(entry.Value);
		}

		foreach(KeyValuePair<string,float> entry in setting) {
			// IndexOf finds the first outcome with that text, so duplicates after it keep their
			// weight. For example, outcomes Red and Blue with setting {Blue: 2, Green: 5, Red: 0}
			// reweight only Blue.
			int ind = currentKeys.IndexOf(entry.Key);
			if (ind != -1 && entry.Value > 0) {
				SetOutcomeWeight(entry.Value, currentValues[ind]);
			}
		}
    }
}
