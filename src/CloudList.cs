/*
 * Holds a list that starts as the given default. On each settings-changed event it is replaced by
 * the list read from the path, with the default passed as fallback.
 */
using System.Collections.Generic;

public class CloudList<T> {
    private List<T> currentValue;
    private List<T> defaultValue;
    private string[] settingsPath;
    
    public CloudList(List<T> defaultVal, params string[] path) {
        // Both fields refer to the caller's list object, so changes made to it show through Value
        // until the first reload.
        currentValue = defaultVal;
        defaultValue = defaultVal;
        settingsPath = path;
		FetchSettings.SettingsChangedEvent += SettingsChanged;
    }
    ~CloudList() {
		FetchSettings.SettingsChangedEvent -= SettingsChanged;
    }
    void SettingsChanged() {
        currentValue = FetchSettings.GetInstance.GetListSetting<T>(defaultValue, settingsPath);
    }

    public List<T> Value {
        get { return currentValue; }
    }

    public static explicit operator List<T>(CloudList<T> cloudList) {
        return cloudList.currentValue;
    }
}
