/*
 * Loads a plug-in assembly from a file path and creates an object of a named type from it. It
 * returns null, rather than throwing, when the file or the type is missing.
 */
using System;
using System.IO;
using System.Reflection;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// プラグインのインスタンス生成
    /// </summary>
    public static class InstanceCreator
    {
        /// <summary>
        /// アセンブリのファイルから型名でインスタンスを作る
        /// </summary>
        /// <param name="assemblyPath">アセンブリのパス ('\' 区切りも可)</param>
        /// <param name="typeName">型名</param>
        /// <returns>インスタンス (アセンブリまたは型が無ければ null)</returns>
        public static object FromName(string assemblyPath, string typeName)
        {
            // Backslashes become the platform separator, so "plugins\A.dll" still resolves as
            // "plugins/A.dll" where the separator is a slash.
            string path = assemblyPath.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path))
            {
                APLog.Print("Common", APLog.LogLevel.Warning, "InstanceCreator.FromName() no assembly " + path);
                return null;
            }
            // GetType(string) returns null for an unknown type instead of throwing; CreateInstance
            // needs a public parameterless constructor.
            Type type = Assembly.LoadFrom(path).GetType(typeName);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }
}
