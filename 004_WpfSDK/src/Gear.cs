/*
 * Supplies the option lists for device gear and scene gear selectors. Each entry pairs a name
 * looked up through LanguageManager with an integer code. Every list is built on first access and
 * cached in a static field, so the names fetched then are reused for the rest of the process.
 * GetInfos chooses one of three scene lists from substrings of a software id and reports through
 * enable whether a non-default list was chosen.
 */
using System;
using System.Linq;
using MVVM;

namespace WpfSDK
{
    /// <summary>
    /// Four device gear entries with codes 0 to 3, where code 0 takes its name from the
    /// GearDeviceAuto key.
    /// </summary>
    public class GearLevelInfo
    {
        private static GearLevelInfo[] __infos;

        public static GearLevelInfo[] Infos
        {
            get
            {
                // Null means not built yet. Afterwards the same array instance is returned to
                // every caller, so replacing an element changes it for all of them.
                if (__infos == null)
                {
                    string[] name = { "GearDeviceAuto", "GearDevice1", "GearDevice2", "GearDevice3" };
                    string[] value = new string[name.Length];
                    LanguageManager.GetValues(name, value);
                    __infos = new GearLevelInfo[4];
                    __infos[0] = new GearLevelInfo(value[0], 0);
                    __infos[1] = new GearLevelInfo(value[1], 1);
                    __infos[2] = new GearLevelInfo(value[2], 2);
                    __infos[3] = new GearLevelInfo(value[3], 3);
                }
                return __infos;
            }
        }

        public string Name { get; private set; }
        public int Data { get; private set; }

        public GearLevelInfo(string name, int data)
        {
            Name = name;
            Data = data;
        }
    }

    public class GearSceneInfo
    {
        private static GearSceneInfo[] __infos;
        private static GearSceneInfo[] __infos_150_600;
        private static GearSceneInfo[] __infos_300_1600;

        public static GearSceneInfo[] Infos
        {
            get
            {
                if (__infos == null)
                {
                    string[] name = { "GearSceneAuto", "GearScene1", "GearScene2" };
                    string[] value = new string[name.Length];
                    LanguageManager.GetValues(name, value);
                    __infos = new GearSceneInfo[3];
                    __infos[0] = new GearSceneInfo(value[0], 0);
                    __infos[1] = new GearSceneInfo(value[1], 1);
                    __infos[2] = new GearSceneInfo(value[2], 2);
                }
                return __infos;
            }
        }

        public static GearSceneInfo[] Infos_150_600
        {
            get
            {
                if (__infos_150_600 == null)
                {
                    string[] name = { "GearSceneAuto", "GearScene150", "GearScene600" };
                    string[] value = new string[name.Length];
                    LanguageManager.GetValues(name, value);
                    __infos_150_600 = new GearSceneInfo[3];
                    __infos_150_600[0] = new GearSceneInfo(value[0], 0);
                    __infos_150_600[1] = new GearSceneInfo(value[1], 1);
                    __infos_150_600[2] = new GearSceneInfo(value[2], 2);
                }
                return __infos_150_600;
            }
        }

        public static GearSceneInfo[] Infos_300_1600
        {
            get
            {
                if (__infos_300_1600 == null)
                {
                    string[] name = { "GearSceneAuto", "GearScene300", "GearScene1600" };
                    string[] value = new string[name.Length];
                    LanguageManager.GetValues(name, value);
                    __infos_300_1600 = new GearSceneInfo[3];
                    __infos_300_1600[0] = new GearSceneInfo(value[0], 0);
                    __infos_300_1600[1] = new GearSceneInfo(value[1], 1);
                    __infos_300_1600[2] = new GearSceneInfo(value[2], 2);
                }
                return __infos_300_1600;
            }
        }

        /// <summary>
        /// Returns the scene list for softwareId and sets enable. A null id, or an id matching
        /// nothing, gives Infos and false. The checks run in order and are case-sensitive: an id
        /// containing both GS and GW gets the 150/600 list, and one containing only Gs matches
        /// nothing. Example: an id containing GaoWen returns Infos_300_1600 with enable true.
        /// </summary>
        public static GearSceneInfo[] GetInfos(string softwareId, ref bool enable)
        {
            GearSceneInfo[] gearSceneInfos = Infos;
            enable = false;
            if (softwareId == null) { /*none, default, back to compatibility case */ }
            else if (softwareId.Contains("GS") || softwareId.Contains("gs"))
            {
                gearSceneInfos = Infos_150_600;
                enable = true;
            }
            else if (softwareId.Contains("GW") || softwareId.Contains("GaoWen"))
            {
                gearSceneInfos = Infos_300_1600;
                enable = true;
            }
            return gearSceneInfos;
        }

        public string Name { get; private set; }
        /// <summary>
        /// Codes are 0, 1 and 2 in all three scene lists; only the looked-up names differ, with
        /// code 0 always using the GearSceneAuto key.
        /// </summary>
        public int Data { get; private set; }

        public GearSceneInfo(string name, int data)
        {
            Name = name;
            Data = data;
        }
    }
}
