namespace PlaceEngineServicePref.Preference
{
    /// <summary>
    /// A tab of the service settings: it shows the settings after they are read, and puts its
    /// changes back before they are saved.
    /// </summary>
    public interface IPrefPage
    {
        void OnAfterLoadPref(PlaceEngineServiceLib.ComPEServicePref pref);
        void OnBeforeSavePref(PlaceEngineServiceLib.ComPEServicePref pref);
        void OnCancel();
    }
}
