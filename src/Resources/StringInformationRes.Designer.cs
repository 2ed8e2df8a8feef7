namespace DormeMex.ClientLibrary.Resources {
    using System;
    
    
    /// <summary>
    ///   Strongly typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Microsoft Visual Studio 的 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的类。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringInformationRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringInformationRes() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DormeMex.ClientLibrary.Resources.StringInformationRes", typeof(StringInformationRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to について.
        /// </summary>
        internal static string AliasCollectionEditor {
            get {
                return ResourceManager.GetString("AliasCollectionEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 既に存在します.
        /// </summary>
        internal static string AlreadyExists {
            get {
                return ResourceManager.GetString("AlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to バックグラウンドで.
        /// </summary>
        internal static string Background {
            get {
                return ResourceManager.GetString("Background", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to キャッシュ用ディスクの空き容量が足りません.
        /// </summary>
        internal static string CacheDirectoryDiskSpaceLack {
            get {
                return ResourceManager.GetString("CacheDirectoryDiskSpaceLack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to キャッシュ用格納場所に同名のファイルが使用中です.
        /// </summary>
        internal static string CacheDirectorySameNameFileUsing {
            get {
                return ResourceManager.GetString("CacheDirectorySameNameFileUsing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 　キャンセル　.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作をキャンセルか、「ファイル競争」を無視する場合、「はい」をクリックしてください.
        /// </summary>
        internal static string CancelOperationIgnoreFileConflict {
            get {
                return ResourceManager.GetString("CancelOperationIgnoreFileConflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 取得することができます.
        /// </summary>
        internal static string CanRetrieved {
            get {
                return ResourceManager.GetString("CanRetrieved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to オフラインで編集.
        /// </summary>
        internal static string CheckOutOffline {
            get {
                return ResourceManager.GetString("CheckOutOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 短期編集.
        /// </summary>
        internal static string CheckOutShortterm {
            get {
                return ResourceManager.GetString("CheckOutShortterm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 長期編集.
        /// </summary>
        internal static string CheckOutTheLongterm {
            get {
                return ResourceManager.GetString("CheckOutTheLongterm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 列挙型ののリストを定義するコードが空です.
        /// </summary>
        internal static string CodingIsEmpty {
            get {
                return ResourceManager.GetString("CodingIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 見る権限がないプロジェクトを含むので、プロジェクトを削除することはできません.
        /// </summary>
        internal static string ContainsNoRightToViewYourProjectCanNotBeRemoved {
            get {
                return ResourceManager.GetString("ContainsNoRightToViewYourProjectCanNotBeRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 分類は.
        /// </summary>
        internal static string CustomAttributeClassAlias {
            get {
                return ResourceManager.GetString("CustomAttributeClassAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 日付.
        /// </summary>
        internal static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to yyyy-MM-dd.
        /// </summary>
        internal static string DateFormat {
            get {
                return ResourceManager.GetString("DateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 属性の定義されている属性です.
        /// </summary>
        internal static string DefinedSetOfAttributes {
            get {
                return ResourceManager.GetString("DefinedSetOfAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 移動先に同名のプロジェクトが存在します.
        /// </summary>
        internal static string DestinationExistSameNameProject {
            get {
                return ResourceManager.GetString("DestinationExistSameNameProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to フォルダ {0} は存在しません.
        /// </summary>
        internal static string DirectoryNotExist {
            get {
                return ResourceManager.GetString("DirectoryNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 受信.
        /// </summary>
        internal static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのファイルがローカルのファイルを上書きになります.
        /// </summary>
        internal static string DownloadFileOverwriteLocalFile {
            get {
                return ResourceManager.GetString("DownloadFileOverwriteLocalFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのファイルをローカルに受信.
        /// </summary>
        internal static string DownloadServerFileToLocal {
            get {
                return ResourceManager.GetString("DownloadServerFileToLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 列挙型を指定する場合は、整数型を指定できません.
        /// </summary>
        internal static string EnumCannotBeIntegerType {
            get {
                return ResourceManager.GetString("EnumCannotBeIntegerType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 列挙型.
        /// </summary>
        internal static string Enumeration {
            get {
                return ResourceManager.GetString("Enumeration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 列挙型の定義を設定不正.
        /// </summary>
        internal static string EnumerationSetIllegal {
            get {
                return ResourceManager.GetString("EnumerationSetIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 列挙型の値のオプションではありません.
        /// </summary>
        internal static string EnumerationValueIsNotToBeOptions {
            get {
                return ResourceManager.GetString("EnumerationValueIsNotToBeOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to エラー.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 分類と同じ名前が存在します.
        /// </summary>
        internal static string ExistSameNameClassification {
            get {
                return ResourceManager.GetString("ExistSameNameClassification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to それは既に存在するコード.
        /// </summary>
        internal static string ExistWithTheCode {
            get {
                return ResourceManager.GetString("ExistWithTheCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作できない.
        /// </summary>
        internal static string FailedCanNotDeleteLocalFilesOccupied {
            get {
                return ResourceManager.GetString("FailedCanNotDeleteLocalFilesOccupied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 失敗.
        /// </summary>
        internal static string Failure {
            get {
                return ResourceManager.GetString("Failure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルファイルの内容が空ですので、アップロードすることができません.
        /// </summary>
        internal static string FailureEmptyTheContentsOfLocalFilesToUpload {
            get {
                return ResourceManager.GetString("FailureEmptyTheContentsOfLocalFilesToUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象ファイル（{0}）はローカルに読み取りされているので、同名サーバーのファイルを同期できません.
        /// </summary>
        internal static string FailureLocalFileReadonlySynchronizationFailed {
            get {
                return ResourceManager.GetString("FailureLocalFileReadonlySynchronizationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象サーバー上のファイル（{0}）は、ローカルにファイル名がすでに存在しているので、受信することができません.
        /// </summary>
        internal static string FailureLocalFileSameNameAlreadyExistCanNotDownloaded {
            get {
                return ResourceManager.GetString("FailureLocalFileSameNameAlreadyExistCanNotDownloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 一時ファイルの削除は失敗.
        /// </summary>
        internal static string FailureOfTheTemporaryFileHandlingOffice {
            get {
                return ResourceManager.GetString("FailureOfTheTemporaryFileHandlingOffice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのファイルは削除されたなので、送信することができません.
        /// </summary>
        internal static string FailureServerFilesHaveBeenDeleted {
            get {
                return ResourceManager.GetString("FailureServerFilesHaveBeenDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象ファイル（{0}）はすでにサーバーから削除されているので、アップロードすることはできません.
        /// </summary>
        internal static string FailureServerFilesHaveBeenDeletedAndCanNotUpload {
            get {
                return ResourceManager.GetString("FailureServerFilesHaveBeenDeletedAndCanNotUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象ファイル（{0}）はサーバー上にファイル名がすでに存在しているので、アップロードすることはできません.
        /// </summary>
        internal static string FailureServerSameNameFileAlreadyExistsCanNotUpload {
            get {
                return ResourceManager.GetString("FailureServerSameNameFileAlreadyExistsCanNotUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルのファイルを削除されました.
        /// </summary>
        internal static string FailureTheLocalFileHasBeenDeleted {
            get {
                return ResourceManager.GetString("FailureTheLocalFileHasBeenDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象ローカルのファイル（{0}）は削除されましたので、受信することができません.
        /// </summary>
        internal static string FailureTheLocalFileHasBeenDeletedCanNotBeDownloaded {
            get {
                return ResourceManager.GetString("FailureTheLocalFileHasBeenDeletedCanNotBeDownloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象ローカルのファイル（{0}）は削除されましたので、アップロードすることはできません.
        /// </summary>
        internal static string FailureTheLocalFileHasBeenDeletedCanNotUpload {
            get {
                return ResourceManager.GetString("FailureTheLocalFileHasBeenDeletedCanNotUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 対象ファイルはローカルで編集しているので、送信することができません.
        /// </summary>
        internal static string FailureTheLocalFileIsOccupiedCanNotBeDownloaded {
            get {
                return ResourceManager.GetString("FailureTheLocalFileIsOccupiedCanNotBeDownloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのファイルを削除されました.
        /// </summary>
        internal static string FailureTheServerFileHasBeenDeleted {
            get {
                return ResourceManager.GetString("FailureTheServerFileHasBeenDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象サーバーのファイル（{0}）は削除されましたので、受信することができません.
        /// </summary>
        internal static string FailureTheServerFileHasBeenDeletedCanNotDownload {
            get {
                return ResourceManager.GetString("FailureTheServerFileHasBeenDeletedCanNotDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to のファイルのパスは、次の場所で長すぎます.
        /// </summary>
        internal static string FileAddressSpace {
            get {
                return ResourceManager.GetString("FileAddressSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルの内容は不正です.
        /// </summary>
        internal static string FileContentIllegal {
            get {
                return ResourceManager.GetString("FileContentIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象ファイル（{0}）は存在しているではありませんので、編集することはできません.
        /// </summary>
        internal static string FileDoesNotExist {
            get {
                return ResourceManager.GetString("FileDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルはローカルで編集しているので、移動する権限を持っていません.
        /// </summary>
        internal static string FileIsCheckedOutNotMove {
            get {
                return ResourceManager.GetString("FileIsCheckedOutNotMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルはローカルで編集しているので削除に失敗しました.
        /// </summary>
        internal static string FileIsCheckOutDelFail {
            get {
                return ResourceManager.GetString("FileIsCheckOutDelFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to \/:*?&lt;&gt;|””を文字が入れないしてください.
        /// </summary>
        internal static string FileNameContainIllegalChar {
            get {
                return ResourceManager.GetString("FileNameContainIllegalChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルは無ディスカッション型の指定.
        /// </summary>
        internal static string FileNoCorrespondDiscussion {
            get {
                return ResourceManager.GetString("FileNoCorrespondDiscussion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 操作の対象ローカルのファイル（{0}）はローカル用の識別ファイルにインデックスがありません.
        /// </summary>
        internal static string FileNotExist {
            get {
                return ResourceManager.GetString("FileNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルのタイプはアップロード禁止にサーバー.
        /// </summary>
        internal static string FileTypeIsServerBanType {
            get {
                return ResourceManager.GetString("FileTypeIsServerBanType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルは失敗するアップロード.
        /// </summary>
        internal static string FileUploadFailed {
            get {
                return ResourceManager.GetString("FileUploadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to オブジェクトのバージョンが存在していません.
        /// </summary>
        internal static string FileVersionNotExist {
            get {
                return ResourceManager.GetString("FileVersionNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to フォルダー.
        /// </summary>
        internal static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのフォルダーのドキュメント、ローカルの次のフォルダで見つかった新しいを.
        /// </summary>
        internal static string FolderInTheServerDocumentFoundInTheNew {
            get {
                return ResourceManager.GetString("FolderInTheServerDocumentFoundInTheNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルのフォルダーに、サーバー上で見つかってから削除されたファイルは次のとおりです.
        /// </summary>
        internal static string FoundInTheLocalFolderFilesDeleted {
            get {
                return ResourceManager.GetString("FoundInTheLocalFolderFilesDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルのフォルダーに、サーバー上で見つかった修正されたファイルは次のとおりです.
        /// </summary>
        internal static string FoundInTheLocalFolderTheFileIsModified {
            get {
                return ResourceManager.GetString("FoundInTheLocalFolderTheFileIsModified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバー上で見つからないローカルフォルダーに新規作成されたファイルは次のとおりです.
        /// </summary>
        internal static string FoundInTheLocalFolderTheNewFiles {
            get {
                return ResourceManager.GetString("FoundInTheLocalFolderTheNewFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのフォルダーで修正されたと思われるファイル、ローカルのフォルダから削除されると次のとおりです.
        /// </summary>
        internal static string FoundInTheServerFolderFilesAreModified {
            get {
                return ResourceManager.GetString("FoundInTheServerFolderFilesAreModified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのフォルダーで削除されたと思われるファイル、ローカルのフォルダから削除されると次のとおりです.
        /// </summary>
        internal static string FoundInTheServerFolderFilesDeleted {
            get {
                return ResourceManager.GetString("FoundInTheServerFolderFilesDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 最高制限を超えています.
        /// </summary>
        internal static string GreaterThanTheMaximumLimit {
            get {
                return ResourceManager.GetString("GreaterThanTheMaximumLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 組.
        /// </summary>
        internal static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルはローカルで編集しているので編集することはできません.
        /// </summary>
        internal static string HasBeenCheckedOut {
            get {
                return ResourceManager.GetString("HasBeenCheckedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ロックファイルを非表示.
        /// </summary>
        internal static string HiddenLockFile {
            get {
                return ResourceManager.GetString("HiddenLockFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to アクションなしファイルを非表示になります.
        /// </summary>
        internal static string HiddenNoActionFiles {
            get {
                return ResourceManager.GetString("HiddenNoActionFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 日付型は不正な値です.
        /// </summary>
        internal static string IllegalDateValue {
            get {
                return ResourceManager.GetString("IllegalDateValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EnumLimitの形式とEnumLimit配列不正な値.
        /// </summary>
        internal static string IllegalEnumerationLimitValue {
            get {
                return ResourceManager.GetString("IllegalEnumerationLimitValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EnumLimitのアイテム変換整数不正な値.
        /// </summary>
        internal static string IllegalEnumLimitValueItemCanNotInt {
            get {
                return ResourceManager.GetString("IllegalEnumLimitValueItemCanNotInt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 非同期メソッド参照を呼び出すために違法な使用を含む.
        /// </summary>
        internal static string IllegalEnumReference {
            get {
                return ResourceManager.GetString("IllegalEnumReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 整数型は不正な値です.
        /// </summary>
        internal static string IllegalIntegerValue {
            get {
                return ResourceManager.GetString("IllegalIntegerValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 不正な値.
        /// </summary>
        internal static string IllegalValues {
            get {
                return ResourceManager.GetString("IllegalValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ドメインバック継承メンバー.
        /// </summary>
        internal static string IndexCrossborder {
            get {
                return ResourceManager.GetString("IndexCrossborder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 継承元.
        /// </summary>
        internal static string InheritedFrom {
            get {
                return ResourceManager.GetString("InheritedFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 最小制限未満.
        /// </summary>
        internal static string LessThanTheMinimumLimit {
            get {
                return ResourceManager.GetString("LessThanTheMinimumLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカル用基.
        /// </summary>
        internal static string LocalBase {
            get {
                return ResourceManager.GetString("LocalBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルフォルダ.
        /// </summary>
        internal static string LocalFolder {
            get {
                return ResourceManager.GetString("LocalFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 多言語設定.
        /// </summary>
        internal static string MultilanguageSettings {
            get {
                return ResourceManager.GetString("MultilanguageSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 多言語テンプレートを設定.
        /// </summary>
        internal static string MultilingualTemplateSet {
            get {
                return ResourceManager.GetString("MultilingualTemplateSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to スタートページ.
        /// </summary>
        internal static string MyDesktop {
            get {
                return ResourceManager.GetString("MyDesktop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to メッセージ.
        /// </summary>
        internal static string MyMessage {
            get {
                return ResourceManager.GetString("MyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to タスク.
        /// </summary>
        internal static string MyTask {
            get {
                return ResourceManager.GetString("MyTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー.
        /// </summary>
        internal static string MyWorkflow {
            get {
                return ResourceManager.GetString("MyWorkflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロジェクト.
        /// </summary>
        internal static string MyWorkspace {
            get {
                return ResourceManager.GetString("MyWorkspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 名前が指定されていません.
        /// </summary>
        internal static string NameIsEmpty {
            get {
                return ResourceManager.GetString("NameIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 新規項目.
        /// </summary>
        internal static string NewItems {
            get {
                return ResourceManager.GetString("NewItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to いいえ.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 非ファイルコンテナにサブフォルダーを置くことはできません.
        /// </summary>
        internal static string NonFileContainersCanNotAddSubfolders {
            get {
                return ResourceManager.GetString("NonFileContainersCanNotAddSubfolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ファイルのないコンテナからサブファイルを削除することはできません.
        /// </summary>
        internal static string NonFileContainersCanNotDeleteSubfile {
            get {
                return ResourceManager.GetString("NonFileContainersCanNotDeleteSubfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to フォルダー以外のコンテナは、サブフォルダーを追加することはできません.
        /// </summary>
        internal static string NonFolderContainerCanNotAddSubfolders {
            get {
                return ResourceManager.GetString("NonFolderContainerCanNotAddSubfolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロジェクト以外のコンテナにはサブプロジェクトを置くことはできません.
        /// </summary>
        internal static string NonProjectContainCanNotAddSub {
            get {
                return ResourceManager.GetString("NonProjectContainCanNotAddSub", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 編集ではない.
        /// </summary>
        internal static string NotCheckOut {
            get {
                return ResourceManager.GetString("NotCheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーファイルを作成していません.
        /// </summary>
        internal static string NotCreateFileInServer {
            get {
                return ResourceManager.GetString("NotCreateFileInServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to フォルダには、子要素が含まれているサイトを削除することはありません.
        /// </summary>
        internal static string NotDeleteWebSitesContainingChild {
            get {
                return ResourceManager.GetString("NotDeleteWebSitesContainingChild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー状態は操作が見つかりません.
        /// </summary>
        internal static string NotFoundActionFromTheWorkflowState {
            get {
                return ResourceManager.GetString("NotFoundActionFromTheWorkflowState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ディレクトリを編集中にありません.
        /// </summary>
        internal static string NotFoundCheckOutFilesInConfig {
            get {
                return ResourceManager.GetString("NotFoundCheckOutFilesInConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー・テンプレートに定義が見つかりません.
        /// </summary>
        internal static string NotFoundStateDefInWorkflowTemplate {
            get {
                return ResourceManager.GetString("NotFoundStateDefInWorkflowTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to テンプレートワークフロー状態現在の見つかりません.
        /// </summary>
        internal static string NotFoundStateInWorkflowTemplate {
            get {
                return ResourceManager.GetString("NotFoundStateInWorkflowTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 無し.
        /// </summary>
        internal static string Nothing {
            get {
                return ResourceManager.GetString("Nothing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to たサイトが含まれていません.
        /// </summary>
        internal static string NotLoggedInSite {
            get {
                return ResourceManager.GetString("NotLoggedInSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 運用されていません.
        /// </summary>
        internal static string NotOperate {
            get {
                return ResourceManager.GetString("NotOperate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 未設置.
        /// </summary>
        internal static string NotSet {
            get {
                return ResourceManager.GetString("NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 同期が取れません.
        /// </summary>
        internal static string NotSynchronized {
            get {
                return ResourceManager.GetString("NotSynchronized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ない、ユーザーのログイン.
        /// </summary>
        internal static string NoUserLogin {
            get {
                return ResourceManager.GetString("NoUserLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー・テンプレート.
        /// </summary>
        internal static string NoWorkflowTemplate {
            get {
                return ResourceManager.GetString("NoWorkflowTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ヌル.
        /// </summary>
        internal static string Null {
            get {
                return ResourceManager.GetString("Null", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to すべてのパラメータが空白にすることはできません.
        /// </summary>
        internal static string ParameterFileCanNotBeEmpty {
            get {
                return ResourceManager.GetString("ParameterFileCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to アクションのパラメータが空白にすることはできません.
        /// </summary>
        internal static string ParameterGuidCanNotBeEmpty {
            get {
                return ResourceManager.GetString("ParameterGuidCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to パラメータ・ローカルのパスを空にすることはできません.
        /// </summary>
        internal static string ParameterLocalPathCanNotBeEmpty {
            get {
                return ResourceManager.GetString("ParameterLocalPathCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 要約パラメータを空にすることはできません.
        /// </summary>
        internal static string ParametersDiscussionCanNotBeEmpty {
            get {
                return ResourceManager.GetString("ParametersDiscussionCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to タスク・パラメータを空にすることはできません.
        /// </summary>
        internal static string ParameterTaskCanNotBeEmpty {
            get {
                return ResourceManager.GetString("ParameterTaskCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プログラムは、{0}は、テンプレートの名前とパラメータの既に存在しています.
        /// </summary>
        internal static string ProgramAlreadyExists {
            get {
                return ResourceManager.GetString("ProgramAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロジェクトは存在しない管理.
        /// </summary>
        internal static string ProjectDoesNotExist {
            get {
                return ResourceManager.GetString("ProjectDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロジェクト管理.
        /// </summary>
        internal static string ProjectManagement {
            get {
                return ResourceManager.GetString("ProjectManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロジェクト名要件限界尺.
        /// </summary>
        internal static string ProjectNameLengthMustLimChar {
            get {
                return ResourceManager.GetString("ProjectNameLengthMustLimChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロジェクトが見つかりません.
        /// </summary>
        internal static string ProjectNotFound {
            get {
                return ResourceManager.GetString("ProjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティの編集.
        /// </summary>
        internal static string PropertiesCollectionEditor {
            get {
                return ResourceManager.GetString("PropertiesCollectionEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 世代名.
        /// </summary>
        internal static string PropertyAlias {
            get {
                return ResourceManager.GetString("PropertyAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティカテゴリ.
        /// </summary>
        internal static string PropertyCategoryCollectionEditor {
            get {
                return ResourceManager.GetString("PropertyCategoryCollectionEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 種類の名前.
        /// </summary>
        internal static string PropertyCategoryName {
            get {
                return ResourceManager.GetString("PropertyCategoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティのセット.
        /// </summary>
        internal static string PropertyCollection {
            get {
                return ResourceManager.GetString("PropertyCollection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティ値の検索.
        /// </summary>
        internal static string PropertyDataCanBeSearched {
            get {
                return ResourceManager.GetString("PropertyDataCanBeSearched", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティの種類は、定義.
        /// </summary>
        internal static string PropertyTypesDefined {
            get {
                return ResourceManager.GetString("PropertyTypesDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティ・タイプ・テンプレート.
        /// </summary>
        internal static string PropertyTypeTemplate {
            get {
                return ResourceManager.GetString("PropertyTypeTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティ値は空にすることはできません.
        /// </summary>
        internal static string PropertyValueCanNotBeEmpty {
            get {
                return ResourceManager.GetString("PropertyValueCanNotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ごみ箱.
        /// </summary>
        internal static string RecycleBin {
            get {
                return ResourceManager.GetString("RecycleBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカル削除するだけではなく、ローカルファイルを削除します.
        /// </summary>
        internal static string RemoveLocalRemoveLocalDiskFile {
            get {
                return ResourceManager.GetString("RemoveLocalRemoveLocalDiskFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバー上のフォルダを削除します.
        /// </summary>
        internal static string RemoveServer {
            get {
                return ResourceManager.GetString("RemoveServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルフォルダを削除します.
        /// </summary>
        internal static string RemoveTheLocal {
            get {
                return ResourceManager.GetString("RemoveTheLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーのファイルも削除されます.
        /// </summary>
        internal static string RemoveTheServerDelServerFile {
            get {
                return ResourceManager.GetString("RemoveTheServerDelServerFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 親計画で同じ名前の計画が既にあります.
        /// </summary>
        internal static string SameNamePlanAlreadyExistsInParentPlan {
            get {
                return ResourceManager.GetString("SameNamePlanAlreadyExistsInParentPlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 計画と同じ名前のタスクは、親計画が存在.
        /// </summary>
        internal static string SameNameTaskAlreadyExistsInParentPlan {
            get {
                return ResourceManager.GetString("SameNameTaskAlreadyExistsInParentPlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 検索.
        /// </summary>
        internal static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 自分.
        /// </summary>
        internal static string Self {
            get {
                return ResourceManager.GetString("Self", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバー.
        /// </summary>
        internal static string ServerBasic {
            get {
                return ResourceManager.GetString("ServerBasic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to サーバーフォルダー.
        /// </summary>
        internal static string ServerFolder {
            get {
                return ResourceManager.GetString("ServerFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 設定.
        /// </summary>
        internal static string SetUp {
            get {
                return ResourceManager.GetString("SetUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 「ロックファイルの表示」.
        /// </summary>
        internal static string ShowLockedFiles {
            get {
                return ResourceManager.GetString("ShowLockedFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to アクションがないファイルを表示.
        /// </summary>
        internal static string ShowNoActionFile {
            get {
                return ResourceManager.GetString("ShowNoActionFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ソースプロジェクトが見つかりません.
        /// </summary>
        internal static string SourceProjectNotFound {
            get {
                return ResourceManager.GetString("SourceProjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 文字列.
        /// </summary>
        internal static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 文字列は、正規表現とは一致しません.
        /// </summary>
        internal static string StringDoesNotMatchRegularExpression {
            get {
                return ResourceManager.GetString("StringDoesNotMatchRegularExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 文字列の長さは制限を超えています.
        /// </summary>
        internal static string StringLengthExceedsLimit {
            get {
                return ResourceManager.GetString("StringLengthExceedsLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 成功.
        /// </summary>
        internal static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 同期に失敗しました.
        /// </summary>
        internal static string SyncFailed {
            get {
                return ResourceManager.GetString("SyncFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 同期.
        /// </summary>
        internal static string Synchronous {
            get {
                return ResourceManager.GetString("Synchronous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to システム・エラー.
        /// </summary>
        internal static string SystemError {
            get {
                return ResourceManager.GetString("SystemError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プランは、同じ名前でにすることはできません.
        /// </summary>
        internal static string TaskNameAlreadyExists {
            get {
                return ResourceManager.GetString("TaskNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 次のインスタンスとテンプレートの状態は一致しません.
        /// </summary>
        internal static string TaskNotMatchInsTemp {
            get {
                return ResourceManager.GetString("TaskNotMatchInsTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to タイプ別.
        /// </summary>
        internal static string TypeAlias {
            get {
                return ResourceManager.GetString("TypeAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 一致しないタイプ&amp;は未知のエラー.
        /// </summary>
        internal static string TypeMismatchUnknownError {
            get {
                return ResourceManager.GetString("TypeMismatchUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティの定義の種類の名前は.
        /// </summary>
        internal static string TypeTheNameOfTheDefinitionOfProperty {
            get {
                return ResourceManager.GetString("TypeTheNameOfTheDefinitionOfProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 無題.
        /// </summary>
        internal static string Untitled {
            get {
                return ResourceManager.GetString("Untitled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 送信.
        /// </summary>
        internal static string Upload {
            get {
                return ResourceManager.GetString("Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルファイルはサーバー上のファイルを上書きします.
        /// </summary>
        internal static string UploadLocalFileOverwriteServerFiles {
            get {
                return ResourceManager.GetString("UploadLocalFileOverwriteServerFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ローカルのファイルをサーバにアップロード.
        /// </summary>
        internal static string UploadLocalFileToServer {
            get {
                return ResourceManager.GetString("UploadLocalFileToServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ユーザー.
        /// </summary>
        internal static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ユーザーが選択可能（または）操作範囲を見つける.
        /// </summary>
        internal static string UserselectableOperation {
            get {
                return ResourceManager.GetString("UserselectableOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ユーザーは同期を放棄することを選択しました.
        /// </summary>
        internal static string UsersGiveUpSynchronization {
            get {
                return ResourceManager.GetString("UsersGiveUpSynchronization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ユーザー選択の同期しない.
        /// </summary>
        internal static string UsersSelect {
            get {
                return ResourceManager.GetString("UsersSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 値.
        /// </summary>
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WEBアクセスに失敗しました.
        /// </summary>
        internal static string WebAccessFail {
            get {
                return ResourceManager.GetString("WebAccessFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフローの例は、データのリストが正しくありません.
        /// </summary>
        internal static string WorkflowInsListDataIllegal {
            get {
                return ResourceManager.GetString("WorkflowInsListDataIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー・インスタンスの進捗状況のみXmlElementタイプを指定する必要があります.
        /// </summary>
        internal static string WorkflowInsStepXmlElemIllegal {
            get {
                return ResourceManager.GetString("WorkflowInsStepXmlElemIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー・インスタンス・テンプレートのみXmlElementタイプを指定する必要があります.
        /// </summary>
        internal static string WorkflowInsTempXmlElemIllegal {
            get {
                return ResourceManager.GetString("WorkflowInsTempXmlElemIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー・インスタンスのみXmlElementタイプを指定する必要があります.
        /// </summary>
        internal static string WorkflowInsXmlElemIllegal {
            get {
                return ResourceManager.GetString("WorkflowInsXmlElemIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフローテンプレートXmlElement内容は不正なデータです.
        /// </summary>
        internal static string WorkflowTemplateDataIllegal {
            get {
                return ResourceManager.GetString("WorkflowTemplateDataIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ワークフロー型はXmlElementのみ指定する必要があります.
        /// </summary>
        internal static string WorkflowTemplateXmlElementOfIllegal {
            get {
                return ResourceManager.GetString("WorkflowTemplateXmlElementOfIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to プロパティのデフォルト値がタイプごとに実現されていません.
        /// </summary>
        internal static string WrongPropertyDefaultValues {
            get {
                return ResourceManager.GetString("WrongPropertyDefaultValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XmlDataSourceで要素タイプが正しくないです.
        /// </summary>
        internal static string XmlDataSourceElementTypeIsNotCorrect {
            get {
                return ResourceManager.GetString("XmlDataSourceElementTypeIsNotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Xmlの要素のデータは、タイプが正しくないです.
        /// </summary>
        internal static string XmlElementDataTypeIsIncorrect {
            get {
                return ResourceManager.GetString("XmlElementDataTypeIsIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to はい.
        /// </summary>
        internal static string YES {
            get {
                return ResourceManager.GetString("YES", resourceCulture);
            }
        }
    }
}
