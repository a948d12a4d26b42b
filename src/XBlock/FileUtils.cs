/*
 * Stores downloaded game data as files under Application.persistentDataPath: numbered level files,
 * named tutorial files, and single JSON files for daily rewards, achievements and boosters. The
 * Check methods only test whether a file exists. The Save methods create the target folder when it
 * is missing and then overwrite the file with the given bytes. The Load methods decode the bytes
 * as UTF-8 and return the literal string "NULL" when the file is absent, so callers should check
 * for that value and not for null.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace XBlock
{
    public class FileUtils {
        /// <summary>
        /// Static paths built once, when the class is first used; the folder paths end in "/", so a
        /// file name is appended directly.
        /// </summary>
        public static string PATH_LEVEL_ONLINE_FOLDER = Application.persistentDataPath+"/LevelOnline/";
        public static string PATH_DAILY_REWARD_FOLDER = Application.persistentDataPath+"/DailyReward/DailyReward.json";
        public static string PATH_ACHIVEMENT_FOLDER = Application.persistentDataPath+"/Achievement/Achievement.json";
        public static string PATH_TUTORIAL_DATA_FOLDER = Application.persistentDataPath+"/TutorialOnline/";
        public static string PATH_BOOSTERS_FOLDER = Application.persistentDataPath+"/Boosters/BoosterInfor.json";
        /// <summary>
        /// Not used by any method here; only the path is defined.
        /// </summary>
        public static string CPC_DATA_FILE_PATH = Application.persistentDataPath + "/cpc.csv";
        public FileUtils() {}
        
        public static bool CheckOnlineLevelAvailable(int level) {
            // The format pads to at least three digits, so level 7 gives "level_007.json" and
            // level 1234 gives "level_1234.json"; the Save and Load methods for levels build the
            // same name.
            string PATH = PATH_LEVEL_ONLINE_FOLDER + string.Format("level_{0:000}.json", level);
            return File.Exists(PATH);
        }

        /// <summary>
        /// Takes any full path, as SaveFile and LoadFile do, rather than a name inside one of the
        /// fixed folders.
        /// </summary>
        public static bool CheckFileAvailable(string pathFile)
        {
            return File.Exists(pathFile);
        }

        public static bool CheckOnlineDailyAvailable() {
            return File.Exists(PATH_DAILY_REWARD_FOLDER);
        }

        public static bool CheckOnlineAchivementAvailable() {
            return File.Exists(PATH_ACHIVEMENT_FOLDER);
        }

        public static bool CheckOnlineBoosters() {
            return File.Exists(PATH_BOOSTERS_FOLDER);
        }

        public static bool CheckOnlineTutorialAvailable(string name)
        {
            // The name is used as given, as SaveOnlineTutorial writes it.
            string PATH = PATH_TUTORIAL_DATA_FOLDER + string.Format("tutorial_{0}.json",name);
            return File.Exists(PATH);
        }
        
        public static void SaveOnlineLevel(int level, byte[] bytes) {
            string PATH_FOLDER = PATH_LEVEL_ONLINE_FOLDER;
            if (!Directory.Exists(PATH_FOLDER)) {
                // A failure to create the folder is only logged, and the write below then throws
                // because the folder is still missing.
                try {
                    Directory.CreateDirectory(PATH_FOLDER);
                } catch {
                    Debug.Log("FileUtils ==> SaveOnlineLevel Exception create directory");
                }
            }
            string PATH = PATH_FOLDER+string.Format("level_{0:000}.json", level);
            Debug.Log("FileUtils ==> Path: "+PATH);
            // WriteAllBytes replaces an existing file of the same level number.
            File.WriteAllBytes(PATH, bytes);
        }
        
        public static void SaveOnlineTutorial(string name, byte[] bytes) {
            string PATH_FOLDER = PATH_TUTORIAL_DATA_FOLDER;
            if (!Directory.Exists(PATH_FOLDER)) {
                try {
                    Directory.CreateDirectory(PATH_FOLDER);
                } catch {
                    Debug.Log("FileUtils ==> SaveOnlineTutorial Exception create directory");
                }
            }
            // The name goes into the file name unchanged, so it must be valid in a file name.
            string PATH = PATH_FOLDER+string.Format("tutorial_{0}.json", name);
            File.WriteAllBytes(PATH, bytes);
        }

        public static void SaveFile(string pathLevel, byte[] bytes) {
            // Unlike the other Save methods, the folder comes from the given path, so any nested
            // location is created.
            var folder = Path.GetDirectoryName(pathLevel);
            if (!Directory.Exists(folder)) {
                try { 
                    Directory.CreateDirectory(folder);
                }
                catch {
                    Debug.Log("FileUtils ==> SaveOnlineLevel Exception create directory");
                }
            }
            File.WriteAllBytes(pathLevel, bytes);
        }
        
        public static string LoadOnlineLevel(int level) {
            string PATH = PATH_LEVEL_ONLINE_FOLDER+string.Format("level_{0:000}.json", level);
            if (!File.Exists(PATH)) {
                Debug.Log("FileUtils ==> File not existed");
                // The "NULL" sentinel is an ordinary string, so a caller that parses the result
                // without checking for it gets that text instead of JSON.
                return "NULL";
            }
            // Reads all bytes and decodes them as UTF-8, so the whole file is loaded into memory
            // at once.
            return Encoding.UTF8.GetString(File.ReadAllBytes(PATH));
        }

        public static string LoadFile(string pathLevel) {
            if (!File.Exists(pathLevel)) {
                Debug.Log("FileUtils ==> File not existed");
                return "NULL";
            }
            // Takes the same kind of full path that SaveFile writes to, so the two can be paired
            // for files outside the fixed folders.
            return Encoding.UTF8.GetString(File.ReadAllBytes(pathLevel));
        }

        /// <summary>
        /// The daily reward, achievement and booster loaders each read one fixed file and follow
        /// the same "NULL" rule.
        /// </summary>
        public static string LoadOnlineDaily() {
            string PATH = PATH_DAILY_REWARD_FOLDER;
            if (!File.Exists(PATH)) {
                Debug.Log("FileUtils ==> File not existed");
                return "NULL";
            }
            return Encoding.UTF8.GetString(File.ReadAllBytes(PATH));
        }

        public static string LoadOnlineAchivement() {
            string PATH = PATH_ACHIVEMENT_FOLDER;
            if (!File.Exists(PATH)) {
                Debug.Log("FileUtils ==> File not existed");
                return "NULL";
            }
            return Encoding.UTF8.GetString(File.ReadAllBytes(PATH));
        }

        public static string LoadOnlineTutorial(string name) {
            // Builds the same "tutorial_{name}.json" path as SaveOnlineTutorial and
            // CheckOnlineTutorialAvailable.
            string PATH = PATH_TUTORIAL_DATA_FOLDER+string.Format("tutorial_{0}.json",name);
            if (!File.Exists(PATH)) {
                Debug.Log("FileUtils ==> File not existed");
                return "NULL";
            }
            return Encoding.UTF8.GetString(File.ReadAllBytes(PATH));
        }

        public static string LoadOnlineBooster() {
            string PATH = PATH_BOOSTERS_FOLDER;
            if (!File.Exists(PATH)) {
                Debug.Log("FileUtils ==> File not existed");
                return "NULL";
            }
            return Encoding.UTF8.GetString(File.ReadAllBytes(PATH));
        }
    }
}
