/*
 * Runs the built Program.exe inside the test process with chosen arguments, then checks through
 * the current user's registry which theme values it flipped. Each test starts from a fresh
 * instance, so the constructor first sets both Personalize values to 1 and the Edge value to 0.
 * Run swaps Console.Out for a StringWriter around the program so its printed text can be checked,
 * and restores the real writer even if the program throws.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace ThemeSwitcher.Tests
{
    // The program reads and writes the current user's registry (Mono's own under Mono), so all
    // tests stay in this one class, which xunit runs one test at a time.
    public class ProgramTests
    {
        private const string Personalize = @"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize";
        private const string EdgeUwp = @"HKEY_CURRENT_USER\Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppContainer\Storage\microsoft.microsoftedge_8wekyb3d8bbwe\MicrosoftEdge\Main";

        /// <summary>
        /// xunit builds a new instance for each test, so these known starting values are reset
        /// before every test; SetValue also creates any missing key.
        /// </summary>
        public ProgramTests()
        {
            Registry.SetValue(Personalize, "AppsUseLightTheme", 1);
            Registry.SetValue(Personalize, "SystemUsesLightTheme", 1);
            Registry.SetValue(EdgeUwp, "Theme", 0);
        }

        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // ExecuteAssembly runs the program's entry point in this AppDomain, so its
                // registry writes reach the same store the asserts read.
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Program.exe"), args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void NoMatchingFlagSwitchesAllToDark()
        {
            string output = Run("-foo");

            // An unmatched flag toggles all three values: both light values go from 1 to 0 and
            // Edge's goes from 0 to 1.
            Assert.Equal(0, Registry.GetValue(Personalize, "AppsUseLightTheme", null));
            Assert.Equal(0, Registry.GetValue(Personalize, "SystemUsesLightTheme", null));
            Assert.Equal(1, Registry.GetValue(EdgeUwp, "Theme", null));
            Assert.Contains("-app", output);
            Assert.Contains("-system", output);
            Assert.Contains("-edgeuwp", output);
            Assert.Contains("没有指定要修改的主题，因此将修改所有主题", output);
        }

        [Fact]
        public void ChosenFlagsSwitchOnlyTheirValuesWhateverTheCase()
        {
            // Uppercase -APP still matches; SystemUsesLightTheme is not named, so it stays 1.
            Run("-APP", "-edgeuwp");

            Assert.Equal(0, Registry.GetValue(Personalize, "AppsUseLightTheme", null));
            Assert.Equal(1, Registry.GetValue(Personalize, "SystemUsesLightTheme", null));
            Assert.Equal(1, Registry.GetValue(EdgeUwp, "Theme", null));
        }

        [Fact]
        public void MissingValueIsSkippedAndNotCreated()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize", true))
            {
                // Removing the value the constructor just set lets the test check that -app leaves
                // an absent value absent.
                key.DeleteValue("AppsUseLightTheme");
            }

            Run("-app");

            // GetValue returns the given default, null, when the value does not exist.
            Assert.Null(Registry.GetValue(Personalize, "AppsUseLightTheme", null));
        }
    }
}
