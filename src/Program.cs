/*
 * Sets Windows personalization registry values to the dark theme at launch. Main passes the fixed
 * Dark choice and the command-line arguments to the nested switcher. The switcher prints the known
 * flags, maps each matching argument to a registry entry and writes that entry's dark value. If no
 * argument matches, every known entry is written, and a value is written only where it already
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Win32;
namespace ThemeSwitcher
{
    class Program
    {

        static void Main(string[] args)
        {
            // Always requests dark, since no argument selects light.
            ThemeSwitcher.SwitchTheme(args, Theme.Dark);
        }

        private static class ThemeSwitcher
        {

            /// <summary>
            /// Maps a lower-case flag to its registry entry. It is filled once by the static
            /// constructor, so lookups and the fallback loop see the same three entries.
            /// </summary>
            private static readonly ReadOnlyDictionary<string, ThemeRegistry> themeRegistries;

            private const string AppRegistryFlag = "-app";
            private static readonly ThemeRegistry AppRegistry = new ThemeRegistry(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize", "AppsUseLightTheme", 1, 0, "应用主题");
            private const string SystemFlag = "-system";
            private static readonly ThemeRegistry SystemRegistry = new ThemeRegistry(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize", "SystemUsesLightTheme", 1, 0, "系统主题");
            private const string EdgeUwpFlag = "-edgeuwp";
            /// <summary>
            /// This entry uses 0 for light and 1 for dark, the reverse of the other two, which is
            /// why each entry carries its own pair of values.
            /// </summary>
            private static readonly ThemeRegistry EdgeUwpRegistry = new ThemeRegistry(@"HKEY_CURRENT_USER\Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppContainer\Storage\microsoft.microsoftedge_8wekyb3d8bbwe\MicrosoftEdge\Main", "Theme", 0, 1, "Edge UWP主题");

            static ThemeSwitcher()
            {
                // Static field initializers run before this body, so the three entries are already
                // assigned when the dictionary is built.
                themeRegistries = new ReadOnlyDictionary<string, ThemeRegistry>(new Dictionary<string, ThemeRegistry>() { { AppRegistryFlag, AppRegistry }, { SystemFlag, SystemRegistry }, { EdgeUwpFlag, EdgeUwpRegistry } });
            }

            private class ThemeRegistry
            {
                public string KeyName { get; }
                public string ValueName { get; }
                public object LightValue { get; }
                public object DarkValue { get; }
                public string Description { get; }
                public ThemeRegistry(string keyName, string valueName, object lightValue, object darkValue, string description)
                {
                    KeyName = keyName;
                    ValueName = valueName;
                    LightValue = lightValue;
                    DarkValue = darkValue;
                    Description = description;
                }
            }

            public static void SwitchTheme(string[] args, Theme themeToSwitchTo)
            {
                Console.WriteLine("启动参数：");
                foreach (string flag in themeRegistries.Keys)
                {
                    Console.WriteLine(flag + " 修改" + themeRegistries[flag].Description);
                }
                Console.WriteLine();

                bool changedTheme = false;

                foreach (string arg in args)
                {
                    // Arguments are lower-cased before lookup, so "-System" matches "-system".
                    // Unknown arguments are skipped, and a repeated flag writes the same value
                    // again. For example, "-System -x" writes only SystemUsesLightTheme, setting
                    // it to 0.
                    if (themeRegistries.TryGetValue(arg.ToLower(), out ThemeRegistry toSwitch))
                    {
                        changedTheme = true;
                        ModifyThemeRegistry(toSwitch, themeToSwitchTo);
                    }
                }

                // An empty argument list also lands here and switches all entries.
                if (!changedTheme)
                {
                    Console.WriteLine("没有指定要修改的主题，因此将修改所有主题");
                    ModifyAllThemeRegistries(themeToSwitchTo);
                }
            }

            private static void ModifyAllThemeRegistries(Theme themeToSwitchTo)
            {
                foreach (ThemeRegistry toSwitch in themeRegistries.Values)
                {
                    ModifyThemeRegistry(toSwitch, themeToSwitchTo);
                }
            }

            private static void ModifyThemeRegistry(ThemeRegistry themeRegistry, Theme themeToSwitchTo)
            {
                // Theme has only these two members, so every call takes one branch.
                switch (themeToSwitchTo)
                {
                    case Theme.Light:
                        Console.WriteLine("修改" + themeRegistry.Description + "至亮色");
                        ModifyRegistryValue(themeRegistry.KeyName, themeRegistry.ValueName, themeRegistry.LightValue);
                        break;
                    case Theme.Dark:
                        Console.WriteLine("修改" + themeRegistry.Description + "至暗色");
                        ModifyRegistryValue(themeRegistry.KeyName, themeRegistry.ValueName, themeRegistry.DarkValue);
                        break;
                }
            }

            private static void ModifyRegistryValue(string keyName, string valueName, object value)
            {
                // With a null default, GetValue returns null both for a missing key and for a
                // missing value. Because of that check, nothing new is created, and only existing
                // values are overwritten.
                if (Registry.GetValue(keyName, valueName, null) != null)
                {
                    Registry.SetValue(keyName, valueName, value);
                }
            }
        }

        private enum Theme
        {
            Light,
            Dark
        }
    }
}
