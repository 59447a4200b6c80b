/*
 * A debug-only language picker: outside debug builds the object destroys itself in Awake. While
 * enabled, it listens to LocaleManager's change event to refresh the label. The next and previous
 * handlers step through the nested Locales enum by name, wrap at both ends, and ask LocaleManager
 * to switch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LanguageChangeHandler : MonoBehaviour {

    [UnityEngine.SerializeField]
    Text languageName;


    void Awake() {
        if(!Debug.isDebugBuild)	Destroy(gameObject);
    }

    /// <summary>
    /// Paired with the removal in OnDisable, so a disabled object does not stay attached to the
    /// static event.
    /// </summary>
    void OnEnable() {
        LocaleManager.OnLocaleChangedEvent += LocaleManager_OnLocaleChangedEvent;
    }

    void LocaleManager_OnLocaleChangedEvent (LocaleManager.Locales locale)	{
        languageName.text = locale.ToString();
    }

    /// <summary>
    /// Shows the current locale after five seconds, even if no change event has fired.
    /// </summary>
    IEnumerator Start () {
        yield return new WaitForSeconds(5);
        LocaleManager_OnLocaleChangedEvent(LocaleManager.instance.currentLocale);
    }

    void OnDisable() {
        LocaleManager.OnLocaleChangedEvent -= LocaleManager_OnLocaleChangedEvent;
    }

    public void OnNextButtonPressed( Transform ClickedButton ) {
        // Maps the manager's locale onto this class's Locales by member name. The int cast relies
        // on Locales keeping its default values starting at 0.
        int lindex = (int)System.Enum.Parse(typeof(Locales), LocaleManager.instance.currentLocale.ToString());
        if(lindex == -1) return;

        // Wraps past the end: with 26 names, MS at 25 gives 25 + 1 == 26, so the index becomes 0,
        // EN.
        lindex = lindex + 1 == System.Enum.GetNames(typeof(Locales)).Length ? 0 : lindex + 1;
        LocaleManager.Locales locale = (LocaleManager.Locales)System.Enum.Parse(typeof(LocaleManager.Locales), ((Locales)lindex).ToString());
        LocaleManager.instance.ChangeLocale(locale);
    }

    public void OnPreviousButtonPressed( Transform ClickedButton ) {
        int lindex = (int)System.Enum.Parse(typeof(Locales), LocaleManager.instance.currentLocale.ToString());
        if(lindex == -1) return;
        // Wraps before the start: EN at 0 gives -1, so the index becomes 25, MS.
        lindex = lindex - 1 < 0 ? System.Enum.GetNames(typeof(Locales)).Length - 1 : lindex - 1;
        LocaleManager.Locales locale = (LocaleManager.Locales)System.Enum.Parse(typeof(LocaleManager.Locales), ((Locales)lindex).ToString());
        LocaleManager.instance.ChangeLocale(locale);
    }

    public enum Locales {
        EN,
        DA,
        NL,
        FI,
        FR,
        DE,
        IT,
        JA,
        KO,
        NO,
        PT,
        RU,
        ZHsi,
        ZHtr,
        ES,
        SV,
        CS,
        IN,
        VI,
        HU,
        RO,
        SK,
        PL,
        EL,
        TR,
        MS,
    }

    public enum LocalesName {
        English,
        Danish,
        Dutch,
        Finnish,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Norwegian,
        Portugese,
        Russian,
        Chinese_simplified,
        Chinese_traditional,
        Spanish,
        Swedish,
        czech,
        Indonesian,
        Vietnamese,
        Hungarian,
        Romanian,
        Slovak,
        Polish,
        Greek,
        Turkish,
        Malay,
    }

}
