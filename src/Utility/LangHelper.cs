/*
 * Switches the UI language by merging a XAML resource dictionary into the application resources,
 * and looks up localized strings by key.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Windows;

namespace Transcoding.Utility
{
    public class LangHelper
    {
        public static void SwitchLang(string langType = "")
        {
            if (string.IsNullOrEmpty(langType))
                langType = ConfigurationManager.AppSettings.Get("Lang");
            var source = string.Format("/Resources/Langs/{0}.xaml", langType);
            // Earlier dictionaries stay merged; the newest one wins for duplicate keys, which lets
            // repeated switching take effect.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new System.Uri(source, System.UriKind.RelativeOrAbsolute) });
        }

        public static string GetLiteral(string key)
        {
            if (Application.Current.Resources.Contains(key))
                return Application.Current.Resources[key].ToString();
            else
                return string.Empty;
        }

        public static List<string> GetLangs()
        {
            return new List<string> { "zh-cn", "en-us" };
        }


    }
}
