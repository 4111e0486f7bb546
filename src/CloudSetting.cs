/// <summary>
/// Holds a value of type T that starts as the given default and is reloaded from the settings path,
/// with the default as fallback, after each settings-changed event. Implicit conversion yields the
/// current value.
/// </summary>
public class CloudSetting<T> {
    private T currentValue;
    private T defaultValue;
    private string[] settingsPath;

    public CloudSetting(T defaultVal, params string[] path) {
        currentValue = defaultVal;
        defaultValue = defaultVal;
        settingsPath = path;
		FetchSettings.SettingsChangedEvent += SettingsChanged;
    }
    ~CloudSetting() {
		FetchSettings.SettingsChangedEvent -= SettingsChanged;
    }
    void SettingsChanged() {
        currentValue = FetchSettings.GetInstance.GetSetting<T>(defaultValue, settingsPath);
    }
    public static implicit operator T(CloudSetting<T> cloudSetting) {
        return cloudSetting.currentValue;
    }
}
