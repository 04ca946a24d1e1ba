namespace IcsServoManager.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IcsServoManager.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Comport is diconnected.  Please select again のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string ComportIsDisconnected {
            get {
                return ResourceManager.GetString("ComportIsDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Do you change model number? のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string ConfirmChangeModelNumber {
            get {
                return ResourceManager.GetString("ConfirmChangeModelNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Could not open comport.  Please try other comport again. のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string CouldNotOpenComport {
            get {
                return ResourceManager.GetString("CouldNotOpenComport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Can not open the file. のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string CouldNotOpenFile {
            get {
                return ResourceManager.GetString("CouldNotOpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Could not read data. のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string CouldNotReadData {
            get {
                return ResourceManager.GetString("CouldNotReadData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Could not read model number. のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string CouldNotReadModelNumber {
            get {
                return ResourceManager.GetString("CouldNotReadModelNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Could not write data. のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string CouldNotWriteData {
            get {
                return ResourceManager.GetString("CouldNotWriteData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Confirm のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string DialogTitleConfirm {
            get {
                return ResourceManager.GetString("DialogTitleConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string DialogTitleError {
            get {
                return ResourceManager.GetString("DialogTitleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Information のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string DialogTitleInformation {
            get {
                return ResourceManager.GetString("DialogTitleInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Warning のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string DialogTitleWarning {
            get {
                return ResourceManager.GetString("DialogTitleWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Disconnect のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap EditTableHS {
            get {
                object obj = ResourceManager.GetObject("EditTableHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   File does not exsist of unavailable のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileDoesNotExsist {
            get {
                return ResourceManager.GetString("FileDoesNotExsist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap ICSicon128 {
            get {
                object obj = ResourceManager.GetObject("ICSicon128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Invalid data. のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string InvalidData {
            get {
                return ResourceManager.GetString("InvalidData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap openHS {
            get {
                object obj = ResourceManager.GetObject("openHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Save has done. のようにローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveDone {
            get {
                return ResourceManager.GetString("SaveDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap saveHS {
            get {
                object obj = ResourceManager.GetObject("saveHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap ZoomHS {
            get {
                object obj = ResourceManager.GetObject("ZoomHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
