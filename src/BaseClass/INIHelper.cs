using System.Collections.Generic;
using System.IO;
using System.Text;

namespace D224.BaseClass
{
    /// <summary>
    /// INI文件读写（托管实现）
    /// Reads and writes INI files in managed code: [section] lines and key=value lines.
    /// </summary>
    public class INIHelper
    {
        /// <summary>
        /// 读取键值，文件、节或键不存在时返回空字符串
        /// Returns the value, or "" for a missing file, section or key.
        /// </summary>
        public static string Read(string section, string key, string path)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            List<string> lines = new List<string>(File.ReadAllLines(path, Encoding.Default));
            int index = FindKey(lines, section, key);
            if (index < 0)
            {
                return "";
            }
            string line = lines[index];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// 写入键值，没有文件、节或键时创建，否则替换原值
        /// Creates the file, section or key, or replaces the value.
        /// </summary>
        public static void Write(string section, string key, string value, string path)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.Default)) : new List<string>();
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else
            {
                int start = lines.FindIndex(l => l.Trim() == "[" + section + "]");
                if (start < 0)
                {
                    lines.Add("[" + section + "]");
                    start = lines.Count - 1;
                }
                lines.Insert(start + 1, key + "=" + value);
            }
            File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
        }

        /// <summary>
        /// 返回键所在的行号，找不到时返回-1 (the key's line, or -1)
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    inSection = line == "[" + section + "]";
                }
                else if (inSection && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
