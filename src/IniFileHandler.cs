using System;
using System.Text;
using System.Runtime.InteropServices;
/// <summary>
/// P/Invoke declarations for the kernel32 INI profile functions. Paths and names are passed
/// straight through.
/// </summary>
class IniFileHandler
{
    [DllImport("KERNEL32.DLL")]
    public static extern uint GetPrivateProfileString(
            String lpAppName,//セクション名
            String lpKeyName,//キー名
            String lpDefault,//デフォルト値（値が読み出せなかったときに返す）
            System.Text.StringBuilder lpReturnedString,//読み出した値
            uint nSize,//格納できる最大文字数
            String lpFileName//iniファイルのパス
    );
    /// <summary>
    /// Bound to the ANSI entry point, so the byte buffer receives ANSI text. With a null section
    /// and key, it fills the buffer with every section name, each ending in NUL, plus one extra NUL
    /// at the end.
    /// </summary>
    [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringA")]
    public static extern uint GetPrivateProfileStringByByteArray(
      String lpAppName,//セクション名
      String lpKeyName,//キー名
      String lpDefault,//デフォルト値（値が読み出せなかったときに返す）
      byte[] lpReturnedString,//読み出した値
      uint nSize,//格納できる最大文字数
      String lpFileName//iniファイルのパス
    );

    /// <summary>
    /// Returns nDefault when the key is missing.
    /// </summary>
    [DllImport("KERNEL32.DLL")]
    public static extern uint GetPrivateProfileInt(
            String lpAppName,//セクション名
            String lpKeyName,//キー名
            Int32 nDefault,//デフォルト値
            String lpFileName//iniファイルのパス
            );

    /// <summary>iniファイルに文字列を書き込むと共に、完了時にiniファイルを閉じます。</summary>
    /// <param name="lpAppName">セクション名</param>
    /// <param name="lpKeyName">キー名</param>
    /// <param name="lpString">書き込む値</param>
    /// <param name="lpFileName">iniファイルのパス</param>
    [DllImport("KERNEL32.DLL")]
    public static extern uint WritePrivateProfileString(
        String lpAppName,//セクション名
        String lpKeyName,//キー名
        String lpString,//書き込む値
        String lpFileName//iniファイルのパス
    );
}
