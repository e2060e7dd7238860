/*
 * Callbacks a preference page gets on selection, save and cancel.
 */
namespace PlaceEngine.Preference {
    public interface IPreferencePage {
        void OnBeforeSave();
        void OnCancel();
        void OnSelected();
    }
}
