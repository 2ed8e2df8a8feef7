/*
 * Static helpers that keep no state between calls: an MD5 hex digest, DES string encryption,
 * display text for file sizes and types, a project-qualified login name, an icon index, a property
 * default-value attribute and the xml text of a permission.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DormeMex.Common
{
    /// <summary>
    /// 加密帮助类：MD5 摘要与 DES 加解密（密钥为 8 个字符）。
    /// </summary>
    public static class Encryptor
    {
        /// <summary>
        /// Hashes the UTF-8 bytes and writes each of the 16 digest bytes as two lowercase hex
        /// digits, giving 32 characters.
        /// </summary>
        public static string MD5(string input)
        {
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                    sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                return sb.ToString();
            }
        }

        /// <summary>
        /// The ASCII bytes of key serve as both the DES key and the IV, so DecryptString needs the
        /// same key to read the Base64 result back.
        /// </summary>
        public static string EncryptString(string input, string key)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform t = des.CreateEncryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key)))
            {
                byte[] data = Encoding.UTF8.GetBytes(input);
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DecryptString(string input, string key)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform t = des.CreateDecryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key)))
            {
                byte[] data = Convert.FromBase64String(input);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }

    public static class FormatHelper
    {
        /// <summary>
        /// 文件大小的显示文字，如 1.5 KB。
        /// </summary>
        public static string FileSize(double size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            int i = 0;
            // Divides by 1024 while the size is at least 1024 and the unit is below TB, so 1536
            // gives 1.5 KB and anything past TB stays in TB.
            while (size >= 1024 && i < units.Length - 1)
            {
                size /= 1024;
                i++;
            }
            // Bytes print unrounded, as 500 B; larger units keep at most two decimals, formatted
            // in the current culture.
            return string.Format(CultureInfo.CurrentCulture, i == 0 ? "{0} {1}" : "{0:0.##} {1}", size, units[i]);
        }

        /// <summary>
        /// 带项目 id 的唯一名称（项目组的登录名）。
        /// </summary>
        public static string GetAbsoluteProperty(string name, string projectId)
        {
            // A null or empty projectId returns the name alone; otherwise P1 and Dev give P1\Dev.
            if (string.IsNullOrEmpty(projectId))
                return name;
            return projectId + "\\" + name;
        }
    }

    public static class ImageHelper
    {
        /// <summary>
        /// 列表图标的索引：0 文件夹，1 文件。
        /// </summary>
        public static int GetIconIndex(string path)
        {
            // Anything that is not an existing directory, including a missing path, gets index 1.
            return Directory.Exists(path) ? 0 : 1;
        }

        /// <summary>
        /// 文件类型的显示文字（扩展名）。
        /// </summary>
        public static string GetFileType(string path)
        {
            // a.txt gives TXT; a path without an extension gives an empty string.
            return Path.GetExtension(path).TrimStart('.').ToUpper(CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// 新建对象时属性的默认值。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PSDefaultValueAttribute : Attribute
    {
        private string _value;

        public PSDefaultValueAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}

namespace DormeMex.ClientLibrary.ProjectServices
{
    using DormeMex.Common;

    public static class PermissionHelper
    {
        /// <summary>
        /// 权限写入 xml 时的值（枚举名称）。
        /// </summary>
        public static string GetPermissionValue(PSPermissionType type)
        {
            // A combination equal to a member prints that member's name, so 0x1F gives
            // Contributor; other combinations print comma-separated member names.
            return type.ToString();
        }
    }
}
