/*
 * Holds the application's global settings as one ScriptableObject, grouped into nested
 * serializable sections (app info, scenes, fuzzy services, IAP, UI, effects) that FullInspector
 * shows in categories ordered by their InspectorOrder values. The static instance property loads
 * the platform-specific asset once and caches it. AppInformation keeps most values in dictionaries
 * keyed by MageAppType, and its public properties read or write only the entry for the active app
 * type. The bundle identifier is built from the prefix and short id entries, and the app id, URL
 * scheme, full-version and lite-version ids are all derived from it. Each hidden serialized field
 * is paired with a shown property, so inspector edits pass through that property's rules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FullInspector;

#region AppSettings: Application information for all platforms.

/// <summary>
/// Глобальные параметры приложения для всех платформ.
/// </summary>
public class AppSettings : BaseScriptableObject< FullSerializerSerializer >
{
    #region Nested: AppInformation

    /// <summary>
    /// Информация о приложении.
    /// </summary>
    [Serializable]
    public class AppInformation
    {
        #region [SerializeField]: _activeAppType

        /// <summary>
        /// The serialized app type picks which dictionary entry every per-type property in
        /// AppInformation reads or writes, so changing it switches all of them together.
        /// </summary>
        [InspectorOrder ( 1.2 )]
        [InspectorHidePrimary]
        [SerializeField]
        private MageAppType _activeAppType = MageAppType.paid;

        /// <summary>
        /// Not marked SerializeField, so Unity leaves it null after load and activeAppTypeStr fills
        /// it on first read.
        /// </summary>
        private string _activeAppTypeStr;
        #endregion

        #region CompanyName

        [ InspectorOrder      ( 1.1 ) ]
        [ ShowInInspector     ]
        public string companyName { get { return string.Empty; } }
        #endregion

        #region ProductName: PlayerSettings

        /// <summary>
        /// Product names are kept per app type, so each build flavour can carry its own name.
        /// </summary>
        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 1.1 )]
        private Dictionary< MageAppType, string > _productNames;

        [ InspectorOrder      ( 1.11 ) ]
        [ ShowInInspector     ]
        public string productName {
            // A null dictionary is replaced with an empty one before the lookup, and string.Empty
            // is passed to SafeGet as the fallback for a missing key.
            get {
                if( null == _productNames )
                    _productNames = new Dictionary< MageAppType, string >();
                return MgUnityExtension.SafeGet ( _productNames, _activeAppType, string.Empty );
            }
            // Writes only the active type's entry, creating the dictionary first if
            // deserialization left it null.
            set {
                if ( null == _productNames )
                    _productNames = new Dictionary< MageAppType, string >();
                MgUnityExtension.SafeSet ( _productNames, _activeAppType, value );
            }
        }
        #endregion

        #region ActiveAppType

        [ InspectorOrder      ( 1.21 ) ]
        [ ShowInInspector     ]
        [ InspectorMargin     ( 12 ) ]
        public MageAppType activeAppType { 
            get { return _activeAppType; }
            private set { _activeAppType = value; }
        }

        /// <summary>
        /// The string form is computed once per object and then reused, so it reflects the app type
        /// that was active at the first read.
        /// </summary>
        public string activeAppTypeStr {
            get {
                if ( null == _activeAppTypeStr )
                    _activeAppTypeStr = MgUnityExtension.ConvertToString ( _activeAppType );
                return _activeAppTypeStr;
            }
        }
        #endregion

        #region BundleVersion: PlayerSettings

        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 1.3 )]
        private Dictionary< MageAppType, string > _bundleVersions;

        /// <summary>
        /// Thin wrapper so the setter and assetBundleCode share a single parsing path through
        /// MgCommonUtils.
        /// </summary>
        private Version GetVersion ( string ver )
        {
            return MgCommonUtils.GetAppVersion ( ver );
        }

        private int GetBundleCode ( Version version )
        {
            return MgCommonUtils.GetAppBundleCode ( version );
        }

        public int assetBundleCode {
            get {
                if ( null == _bundleVersions )
                    _bundleVersions = new Dictionary< MageAppType, string > ();
                return MgCommonUtils.GetAssetBundleCode ( GetVersion ( MgUnityExtension.SafeGet ( _bundleVersions, _activeAppType, "1.0.0.0" ) ) );
            }
        }

        [ InspectorOrder        ( 1.31 ) ]
        [ ShowInInspector       ]
        public string bundleVersion {
            get {
                if ( null == _bundleVersions )
                    _bundleVersions = new Dictionary< MageAppType, string > ();
                return MgUnityExtension.SafeGet ( _bundleVersions, _activeAppType, "1.0.0.0" );
            }
            private set {
                if ( null == _bundleVersions )
                    _bundleVersions = new Dictionary< MageAppType, string > ();
                Version version = GetVersion ( value );
                string normalized = version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision;
                MgUnityExtension.SafeSet ( _bundleVersions, _activeAppType, normalized );
            }
        }

        /// <summary>
        /// Routes through the private bundleVersion setter, so the new value is parsed and
        /// normalized before it is stored under the active app type.
        /// </summary>
        public void UpdateBuildVersion ( string newVersion, bool updatePlayerSetings = true )
        {
            bundleVersion = newVersion;
        }
        #endregion

        #region PrerenderedIcon

        /// <summary>
        /// Defaults to true, which applies to assets that have never saved this field.
        /// </summary>
        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 2.1 )]
        private bool _prerenderedIcon = true;

        [ InspectorOrder    ( 2.11 ) ]
        [ ShowInInspector   ]
        [ InspectorMargin   ( 12 ) ]
        [ InspectorDivider  ]
        public bool prerenderedIcon {
            get { return _prerenderedIcon; }
            private set { _prerenderedIcon = value; }
        }
        #endregion

        #region ShortBundleId: PlayerSettings

        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 2.3 )]
        private Dictionary< MageAppType, string > _shortBundleIds;

        /// <summary>
        /// Seeds one entry for each of the freemium, paid and free types with that type's string
        /// form. A null conversion becomes "", so each seeded value is a string and never null.
        /// </summary>
        private void __InitShortBundlesId ()
        {
            _shortBundleIds = new Dictionary< MageAppType, string > {
                { MageAppType.freemium, MgUnityExtension.ConvertToString ( MageAppType.freemium ) ?? "" },
                { MageAppType.paid, MgUnityExtension.ConvertToString ( MageAppType.paid ) ?? "" },
                { MageAppType.free, MgUnityExtension.ConvertToString ( MageAppType.free ) ?? "" }
            };
        }

        [ InspectorOrder    ( 2.31 ) ]
        [ ShowInInspector   ]
        [ InspectorMargin   ( 8 ) ]
        [ InspectorDivider  ]
        public string shortBundleId {
            // Lazily seeds the table on first read. The lookup then indexes directly, so the
            // active type must be one of the seeded keys.
            get {
                if ( null == _shortBundleIds )
                    __InitShortBundlesId ();
                return _shortBundleIds [ _activeAppType ];
            }
            private set { _shortBundleIds [ _activeAppType ] = value; }
        }
        #endregion

        #region PrefixBundleId

        /// <summary>
        /// Unlike the short ids, no getter here creates this dictionary, so it must come from
        /// serialized data and contain the requested app type before any prefix is read.
        /// </summary>
        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 2.35 )]
        private Dictionary< MageAppType, string > _prefixBundleId;

        [ InspectorOrder    ( 2.36 ) ]
        [ ShowInInspector   ]
        public string prefixBundleId {
            get { return _prefixBundleId [ activeAppType ]; }
            private set { _prefixBundleId [ activeAppType ] = value; }
        }

        /// <summary>
        /// Lets callers read another flavour's prefix. GetBundleIdentifier relies on it to build
        /// the full and lite ids.
        /// </summary>
        public string GetPrefixBundleId ( MageAppType appType )
        {
            return _prefixBundleId [ appType ];
        }

        /// <summary>
        /// Lower-cases with the invariant culture, so "Abc.Game" becomes "abc.game" whatever the
        /// device locale is.
        /// </summary>
        public string GetLowerInvariantPrefixBundleId ()
        {
            return _prefixBundleId [ activeAppType ].ToLowerInvariant ();
        }
        #endregion

        #region BundleIdentifier: UnityPlayerSettings.

        [ InspectorOrder        ( 2.4 ) ]
        [ ShowInInspector       ]
        [ InspectorMargin       ( 12 ) ]
        [ InspectorIndent       ]
        [ InspectorHeader       ( "Application Bundle Identifier:" ) ]
        [ InspectorDivider      ]
        [ InspectorTooltip      ( "!C BundleIdentifier = prefixBundleId + shortBundleId" ) ]
        [ FullInspector.NotSerialized ]
        public string bundleIdentifier {
            // Joins prefix and short id with a dot. For prefix "abc.game" and short id "lite" this
            // gives "abc.game.lite". An empty short id gives the wildcard "abc.game.*".
            get {
                string id = shortBundleId;
                id = string.IsNullOrEmpty ( id ) ? prefixBundleId + ".*" : prefixBundleId + "." + id;
                return id;
            }
        }

        /// <summary>
        /// Same composition as bundleIdentifier but for any app type, and without seeding the short
        /// ids: a null table or a missing or empty entry both fall back to the wildcard form.
        /// </summary>
        public string GetBundleIdentifier ( MageAppType appType )
        {
            if ( null == _shortBundleIds )
                return GetPrefixBundleId ( appType ) + ".*";
            string id = MgUnityExtension.SafeGet ( _shortBundleIds, appType, string.Empty );
            if ( !string.IsNullOrEmpty ( id ) )
                return GetPrefixBundleId ( appType ) + "." + id;
            return GetPrefixBundleId ( appType ) + ".*";
        }
        #endregion

        #region AppTag

        /// <summary>
        /// Serialized, so a tag set once by UpdateAppTag persists in the asset.
        /// </summary>
        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 2.42 )]
        private string _appTag;

        [ InspectorOrder            ( 2.425 ) ]
        [ ShowInInspector           ]
        [ InspectorIndent           ]
        [ InspectorHeader           ( "Application tag" ) ]
        [ FullInspector.NotSerialized ]
        public string appTag {
            get { return _appTag; }
            private set { _appTag = value; }
        }

        /// <summary>
        /// Write-once: a null or empty tag is ignored, and so is any call after a tag is already
        /// stored. Calling with "a" and then "b" leaves "a".
        /// </summary>
        public void UpdateAppTag ( string tag )
        {
            if ( string.IsNullOrEmpty ( tag ) || !string.IsNullOrEmpty ( _appTag ) )
                return;
            _appTag = tag;
        }
        #endregion

        #region AppId: Bundle Identifier by default

        /// <summary>
        /// Serialized per type, but appId below ignores it and derives its value from
        /// bundleIdentifier.
        /// </summary>
        [ SerializeField ]
        [ InspectorHidePrimary ]
        [ InspectorOrder ( 3.1 ) ]
        private Dictionary< MageAppType, string > _appIds;

        [ InspectorOrder        ( 3.11 ) ]
        [ ShowInInspector       ]
        [ InspectorMargin       ( 12 ) ]
        [ InspectorIndent       ]
        [ InspectorHeader       ( "Application ID:" ) ]
        [ InspectorDivider      ]
        [ InspectorTooltip      ( "App ID приложения используется при поиске в AppStore, etc." ) ]
        public string appId {
            // Returns the composed bundle identifier. The setter discards its value, so the
            // inspector cannot override the id.
            get { return bundleIdentifier; }
            private set { }
        }
        #endregion

        #region AppUrlScheme

        /// <summary>
        /// The URL scheme equals the app id, so it follows the prefix and short id of the active
        /// type.
        /// </summary>
        public string appUrlScheme {
            get { return appId; }
        }
        #endregion

        #region [SerializeField]: UsingLiteFullModel

        /// <summary>
        /// Defaults to true. It also gates trackFullVersion and, by InspectorShowIf, hides the full
        /// and lite id rows when turned off.
        /// </summary>
        [SerializeField]
        [InspectorOrder ( 3.15 )]
        [InspectorHidePrimary]
        private bool _usingLiteFullModel = true;

        [InspectorOrder ( 3.16 )]
        [ShowInInspector]
        [InspectorMargin(12)]
        [InspectorDivider]
        [InspectorIndent]
        [InspectorName ( "Using Lite-Full Model" )]
        public bool usingLiteFullModel {
            get { return _usingLiteFullModel; }
            private set { _usingLiteFullModel = value; }
        }
        #endregion

        #region [SerializeField]: TrackFullVersion

        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 3.17 )]
        private bool _trackFullVersion;

        [InspectorOrder ( 3.18 )]
        [ShowInInspector]
        [InspectorMargin(12)]
        [InspectorIndent]
        [InspectorShowIf ( "usingLiteFullModel" )]
        [InspectorHeader ( "Отслеживать наличие полной врсии на устройстве" )]
        public bool trackFullVersion {
            // Reports true only if the stored flag is set, the lite-full model is on and the
            // active type is not paid. The setter applies the same mask before storing.
            get { return _trackFullVersion && _usingLiteFullModel && _activeAppType != MageAppType.paid; }
            // With the model on and the active type free, setting true stores true. With the
            // active type paid, the same call stores false.
            private set { _trackFullVersion = value && _usingLiteFullModel && _activeAppType != MageAppType.paid; }
        }
        #endregion

        #region FullVersionAppId

        [InspectorOrder ( 3.2 )]
        [ShowInInspector]
        [InspectorMargin(12)]
        [InspectorTooltip ( "Используется в Lite версии: GetFullVersion, etc.!" )]
        [InspectorIndent]
        [InspectorComment ( CommentType.Warning, "App ID полной версии приложения!" )]
        [InspectorShowIf ( "usingLiteFullModel" )]
        public string fullVersionAppId {
            get {
                // Only when the lite-full model is off and the active type is freemium does this
                // return the freemium id. In every other case, freemium included while the model
                // is on, it returns the paid flavour's id.
                if ( usingLiteFullModel || activeAppType != MageAppType.freemium )
                    return GetBundleIdentifier ( MageAppType.paid );
                return GetBundleIdentifier ( MageAppType.freemium );
            }
            private set { }
        }
        #endregion

        #region LiteVersionAppId

        [InspectorOrder ( 3.21 )]
        [ShowInInspector]
        [InspectorMargin(12)]
        [InspectorIndent]
        [InspectorComment ( CommentType.Warning, "App ID лайт версии приложения!" )]
        [InspectorShowIf ( "usingLiteFullModel" )]
        public string liteVersionAppId {
            get {
                // Returns the free flavour's id unless the active type is freemium, in which case
                // the freemium id is returned.
                if ( activeAppType != MageAppType.freemium )
                    return GetBundleIdentifier ( MageAppType.free );
                return GetBundleIdentifier ( MageAppType.freemium );
            }
            private set { }
        }
        #endregion

        #region URL: FullVersionUri, FullVersionAppUrlScheme, etc

        /// <summary>
        /// Always targets the paid flavour's identifier, independent of the lite-full switch used
        /// by fullVersionAppId.
        /// </summary>
        public string GetFullVersionUri ()
        {
            return MgCommonUtils.GetAppStoreUri ( GetBundleIdentifier ( MageAppType.paid ) );
        }

        /// <summary>
        /// NonSerialized, so after each load it starts empty and is refilled from fullVersionAppId
        /// on the next read.
        /// </summary>
        [NonSerialized]
        private string _fullVersionAppUrlScheme = string.Empty;

        [ FullInspector.NotSerialized ]
        public string fullVersionAppUrlScheme {
            get {
                // Caches the first non-empty result. Later changes to the active type or model
                // flag are not seen until the object is reloaded.
                if ( string.IsNullOrEmpty ( _fullVersionAppUrlScheme ) )
                    _fullVersionAppUrlScheme = fullVersionAppId;
                return _fullVersionAppUrlScheme;
            }
        }

        public string GetFullVersionAppUrl ()
        {
            return fullVersionAppUrlScheme;
        }

        #region FullVersionShortBundleId: ShortBundleId полной версии приложения

        /// <summary>
        /// Mirrors the branch in fullVersionAppId but returns only the short id, seeding the table
        /// first so the direct index cannot miss a seeded key.
        /// </summary>
        public string fullVersionShortBundleId {
            get {
                if ( null == _shortBundleIds )
                    __InitShortBundlesId ();
                if ( _usingLiteFullModel || _activeAppType != MageAppType.freemium )
                    return _shortBundleIds [ MageAppType.paid ];
                return _shortBundleIds [ MageAppType.freemium ];
            }
        }
        #endregion

        #region LiteVersionShortBundleId: ShortBundleId лайт версии приложения

        public string liteVersionShortBundleId {
            get {
                if ( null == _shortBundleIds )
                    __InitShortBundlesId ();
                return _shortBundleIds [ MageAppType.free ];
            }
        }
        #endregion

        /// <summary>
        /// Seeds the table when needed, then indexes it directly, so the type must already be a
        /// key.
        /// </summary>
        private string GetShortBundleId ( MageAppType appType )
        {
            if ( null == _shortBundleIds )
                __InitShortBundlesId ();
            return _shortBundleIds [ appType ];
        }

        #region IsCurrentAppProduct: Проверка является ли shortBundleId bundle этого приложения

        /// <summary>
        /// Matches the given short id against the stored free, freemium and paid entries. Any one
        /// match returns true, and other keys in the table are not checked.
        /// </summary>
        public bool IsCurrentAppProduct ( string shortBundleId )
        {
            if ( null == _shortBundleIds )
                __InitShortBundlesId ();
            return _shortBundleIds [ MageAppType.free ] == shortBundleId ||
                _shortBundleIds [ MageAppType.freemium ] == shortBundleId ||
                _shortBundleIds [ MageAppType.paid ] == shortBundleId;
        }
        #endregion

        #endregion

        #region Google Cloud Messaging: GooglePlayConsole

        /// <summary>
        /// Both flags are constants that feed InspectorShowIf, so the Android rows below are always
        /// shown.
        /// </summary>
        [FullInspector.NotSerialized]
        public bool isAndroid { get { return true; } }

        [FullInspector.NotSerialized]
        public bool isAndroidOBB { get { return false; } }

        /// <summary>
        /// Indexed directly by the properties below with no lazy creation, so the serialized data
        /// must already hold an entry for the active type.
        /// </summary>
        [SerializeField]
        [InspectorHidePrimary]
        private Dictionary< MageAppType, string > _googleProjectNumber;

        [SerializeField]
        [InspectorHidePrimary]
        private Dictionary< MageAppType, string > _googlePublicKey;

        /// <summary>
        /// Project number from the Google Play Console.
        /// </summary>
        [InspectorOrder ( 7.1 )]
        [InspectorMargin ( 12 )]
        [InspectorDivider]
        [InspectorShowIf ( "isAndroid" )]
        [InspectorDisabled]
        [InspectorTooltip ( "Project number from the Google cloud service" )]
        [ShowInInspector]
        public string googleProjectNumber {
            // Reads the active type's entry. The inspector shows it disabled, so it is edited only
            // through the serialized dictionary.
            get { return _googleProjectNumber [ _activeAppType ]; }
            private set { _googleProjectNumber [ _activeAppType ] = value; }
        }

        /// <summary>
        /// "Public key" from the Android developer portal.
        /// </summary>
        [InspectorOrder ( 7.2 )]
        [InspectorShowIf ( "isAndroid" )]
        [InspectorDisabled]
        [InspectorTooltip ( @"public key from the Android developer portal" )]
        [ShowInInspector]
        public string googlePublicKey {
            get { return _googlePublicKey [ _activeAppType ]; }
            private set { _googlePublicKey [ _activeAppType ] = value; }
        }
        #endregion

        #region ApkExpansion: android OBB support

        [SerializeField]
        [InspectorHidePrimary]
        private Dictionary< MageAppType, bool > _splitBinary;

        [ InspectorOrder        ( 7.5 ) ]
        [ ShowInInspector       ]
        [ InspectorMargin       ( 10 ) ]
        [ InspectorHeader       ( "APK Expansion" ) ]
        [ InspectorShowIf       ( "isAndroid" ) ]
        public bool splitBinary {
            get { 
                // When the dictionary is missing it is seeded through DefValueForEnumKey with
                // false arguments, and reads then pass false as SafeGet's fallback.
                if ( null == _splitBinary )
                    _splitBinary = MgUnityExtension.DefValueForEnumKey ( new Dictionary< MageAppType, bool > (), false, false );
                return MgUnityExtension.SafeGet ( _splitBinary, _activeAppType, false );
            }
            private
            set {
                // Shares the getter's lazy seeding, so a write on a fresh object does not hit a
                // null dictionary.
                if ( null == _splitBinary )
                    _splitBinary = MgUnityExtension.DefValueForEnumKey ( new Dictionary< MageAppType, bool > (), false, false );
                MgUnityExtension.SafeSet ( _splitBinary, _activeAppType, value );
            }
        }
        #endregion
    }
    #endregion

    #region Property instance & default ( paths )

    /// <summary>
    /// Together with subPath and assetName these locate the settings asset. Only subPath and
    /// assetName are used by the loader below.
    /// </summary>
    private const string appConfigFolderPath = "Assets/AppConfig/";
    private const string assetName = "AppSettings"; 
    private const string subPath = "Settings/";
    private const string bundleVersionPattern = "^([\\d\\.]+)$";

    /// <summary>
    /// Process-wide cache filled by the instance getter.
    /// </summary>
    private static AppSettings _instance;

    /// <summary>
    /// Префикс AssetName для текущей платформы.
    /// </summary>
    /// <value>The name of the asset name suffix.</value>
    private static string assetNameSuffix {
        get {
            return PrjSettings.GetAssetNameToActivePlatform ( "" ); 
        }
    }

    /// <summary>
    /// Получить имя файла с префиксом.
    /// </summary>
    /// <value>The name of the asset full.</value>
    public static string assetFullName {
        // Adds the active platform's naming to "AppSettings", so each platform loads its own
        // asset.
        get {
            return PrjSettings.GetAssetNameToActivePlatform ( assetName ); 
        }
    }

    /// <summary>
    /// Возвращает установленное приложение.
    /// </summary>
    /// <value>The instance.</value>
    public static AppSettings instance {
        get {
            // Loads from Resources/"Settings/" with the platform-specific name and the ".asset"
            // extension on first access. If the load throws, a new in-memory instance with default
            // values is used and cached, and nothing is written to disk.
            try {
                if ( _instance == null )
                    _instance = MgUnityHelper.CreateFromResources< AppSettings > ( subPath, assetFullName, ".asset" );
            } catch {
                _instance = CreateInstance< AppSettings > ();
            }
            return _instance;
        }
    }
    #endregion

    #region	App Info

    [ InspectorOrder ( 1 ) ]
    [ InspectorCategory ( "App Info" ) ]
    [ InspectorHeader ( "Параметры Application" ) ]
    [ InspectorMargin ( 16 ) ]
    [ ShowInInspector ]
    public AppInformation appInfo;
    #endregion

    #region Scene

    #region SceneSettings

    /// <summary>
    /// Scene build indices for startup flow: the logo scene is fixed at 0, the main scene defaults
    /// to 1, and the banner index defaults to -1.
    /// </summary>
    [ Serializable ]
    public class SceneSettings
    {
        [ ShowInInspector ]
        public int logoIndex { get { return 0; } }

        [ ShowInInspector ]
        public int mainIndex {
            get { return _mainIndex; }
            set { _mainIndex = value; }
        }

        [ ShowInInspector ]
        [ InspectorMargin ( 16 ) ]
        [ InspectorHeader ( "It is index for scene with banner to Push-Cross Service" ) ]
        public int bannerIndex {
            get { return _bannerIndex; }
            // The setter discards its value, so the banner index can only change through the
            // serialized _bannerIndex field.
            private set { }
        }

        [ SerializeField ]
        [ InspectorHidePrimary ]
        private int _mainIndex = 1;

        [ SerializeField ]
        [ InspectorHidePrimary ]
        private int _bannerIndex = -1;
    }
    #endregion

    [ InspectorOrder ( 50 ) ]
    [ InspectorCategory ( "Scene" ) ]
    [ InspectorHeader ( "Конфигурация сцен" ) ]
    [ InspectorTooltip ( "Параметры конфигурации сцен" ) ]
    [ InspectorMargin ( 20 ) ]
    [ InspectorDivider ]
    [ ShowInInspector ]
    public SceneSettings scene;

    #region Obsolete: use field: scene
    /// <summary>
    /// Returns the same object as the scene field, so both names see the same settings.
    /// </summary>
    [ Obsolete ( "use field: scene" ) ]
    [ InspectorHidePrimary ]
    public SceneSettings Scene { get { return scene; } }
    #endregion
    #endregion

    #region  [ServicesSettings: Fuzzy]
    #region FuzzyRunServicesSettings

    [ Serializable ]
    public class FuzzyRunServicesSettings
    {
        /// <summary>
        /// The inspector range limits the sleep period to between 0 and 72 hours, and the default
        /// is 25.
        /// </summary>
        [ InspectorOrder    ( 1 ) ]
        [ InspectorRange    ( 0f, 72f ) ]
        [ InspectorTooltip  ( "время в часах" ) ]
        [ InspectorComment  ( CommentType.None, "Период сна(в часах) для сервисов с нечеткой логикой запуска" ) ]
        public float        sleepTimeOut = 25f;

        /// <summary>
        /// Excluded from FullInspector serialization and shown disabled, so the flag holds runtime
        /// state only and is lost when the asset is saved.
        /// </summary>
        [ InspectorOrder    ( 2 ) ]
        [ InspectorDisabled ]
        [ FullInspector.NotSerialized ]
        [ ShowInInspector   ]
        [ InspectorComment  ( CommentType.None, "Индикатор запуска сервисов с Fuzzy logic" ) ]
        public bool         disableRun;
    }
    #endregion

    [InspectorHeader ( "Fuzzy logic" )]
    [InspectorMargin(20)]
    [InspectorCategory ( "Services" ) ]
	[ShowInInspector]
	[InspectorOrder ( 21.2 )]
    public FuzzyRunServicesSettings   fuzzyRunServices;
    #endregion

    #region IAP

    #region IAPSettings

    [Serializable]
    public class IAPSettings
    {
        /// <summary>
        /// The enabled flag switches which half is shown: view mode and uriPrefabs appear when it
        /// is true, and the get-full-version mode and prefabs appear when it is false.
        /// </summary>
        [InspectorOrder ( 1 )]
        public bool                                                 enabled;
        [InspectorShowIf ( "enabled" )]
        [InspectorOrder ( 2 )]
        [InspectorName ( "UIView Mode" )]
        public MageAppUIViewMode 		                            uiViewMode = MageAppUIViewMode.InAppView;
        [InspectorOrder ( 2.1 )]
        [InspectorName ( "Broadcast PlayMaker Events" )]
        public bool 					                            broadcastPMEvents = true;

        [InspectorOrder ( 2.05 )]
        [InspectorHideIf ( "enabled" )]
        public MageAppUIViewMode 				                    getFullVersionViewMode = MageAppUIViewMode.BuyFullVersionView;

        /// <summary>
        /// Prefab paths keyed by UI language, one table for the purchase view and one for the
        /// get-full-version view. Both are exposed through the properties below.
        /// </summary>
        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 3 )]
        private Dictionary< MageAppUILang, string > 	            _uriPrefabs;
        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder ( 3.05 )]
        private Dictionary< MageAppUILang, string > 	            _uriGfVPrefabs;
        [InspectorOrder ( 3.1 )]
        [InspectorShowIf ( "enabled" )]
        [ShowInInspector]
        public Dictionary< MageAppUILang, string > 			        uriPrefabs { get { return _uriPrefabs; } private set { _uriPrefabs = value; } }

        [InspectorOrder ( 3.15 )]
        [InspectorHideIf ( "enabled" )]
        [ShowInInspector]
        public Dictionary< MageAppUILang, string > 			        getFullVersionUriPrefabs { get { return _uriGfVPrefabs; } private set { _uriGfVPrefabs = value; } }
        
        /// <summary>
        /// The delay is limited in the inspector to between 0.2 and 2.5 seconds and defaults to the
        /// minimum.
        /// </summary>
        [ InspectorOrder        ( 4.1 ) ]
        [ InspectorTooltip      ( "Задержка перед закрытием UIView InApp/GetFullVersion для создания эффектов" ) ]
        [ InspectorRange        ( 0.2f, 2.5f ) ]
        public float                                                timeWaitBeforeClose = 0.2f;
    }
    #endregion

    [ InspectorHeader ( "IAP: in-app purchases" ) ]
    [ InspectorMargin ( 20 ) ]
    [ InspectorCategory ( "Services" ) ]
    [ InspectorName ( "IAP" ) ]
    [ ShowInInspector ]
    [ InspectorOrder ( 10.2 ) ]
    // ReSharper disable once InconsistentNaming
    public IAPSettings                      iap;

    #region Obsoletes: use IAP
    /// <summary>
    /// Returns the same object as the iap field.
    /// </summary>
    [ Obsolete ( "use field: iap" ) ]
    [ InspectorHidePrimary ]
    // ReSharper disable once InconsistentNaming
    public IAPSettings IAP { get { return iap; } }
    #endregion
    #endregion

    #region UI-Settings

    #region UISettings

    [ Serializable ]
    public class UISettings
    {
        #region Multi Language

        /// <summary>
        /// The expected number of MageAppUILang entries. Both the backfill check and the setter
        /// compare against it.
        /// </summary>
        private const int langCount = 19;

        [ SerializeField ]
        [ InspectorHidePrimary ]
        bool                                _isMultiLang = true;

        [ SerializeField ]
        [ InspectorHidePrimary ]
        private Dictionary< MageAppUILang, bool >         _supportedLang;

        [ ShowInInspector ]
        [ InspectorShowIf ( "_isMultiLang" ) ]
        public Dictionary< MageAppUILang, bool > supportedLang {
            get {
                // Backfills only when the table is null or has fewer than langCount entries.
                // Missing enum values are added as false, and then en is forced to true. A saved
                // table with 17 entries gains the 2 missing languages as false.
                if ( null == _supportedLang || _supportedLang.Count < langCount ) {
                    if ( null == _supportedLang )
                        _supportedLang = new Dictionary< MageAppUILang, bool > ();

                    var mageEnu = typeof ( MageAppUILang ).GetEnumValues ();
                    foreach ( MageAppUILang lang in mageEnu ) {
                        if ( !_supportedLang.ContainsKey ( lang ) ) {
                            _supportedLang.Add ( lang, false );
                        }
                    }
                    _supportedLang [ MageAppUILang.en ] = true;
                }
                return _supportedLang;
            }
            private
            set {
                // A replacement is accepted only when it has exactly langCount entries, so partial
                // tables are ignored and the old one is kept.
                if ( null != value && value.Count == langCount )
                    _supportedLang = value;
            }
        }

        [ InspectorComment ( CommentType.None, "!R" ) ]
        [ ShowInInspector ]
        public bool isMultiLang {
            get { return _isMultiLang; }
            // Turning multi-language on resets the default language to en and clears the cached
            // string, so defaultLangStr is rebuilt on its next read.
            private set {
                _isMultiLang = value;
                if( _isMultiLang ) {
                    _defaultLang = MageAppUILang.en;
                    _defaultLangStr = string.Empty;
                }
            }
        }

        [ SerializeField ]
        [ InspectorHidePrimary ]
        private MageAppUILang _defaultLang = MageAppUILang.en;

        /// <summary>
        /// Not serialized, so it starts empty after load and defaultLangStr rebuilds it from the
        /// default language.
        /// </summary>
        private string _defaultLangStr = string.Empty;

        [ InspectorComment ( CommentType.None, "!R" ) ]
        [ ShowInInspector ]
        public MageAppUILang defaultLang {
            get { return _defaultLang; }
            private
            set {
                // Clears the cached string before any check, even when the new value is then
                // rejected.
                _defaultLangStr = string.Empty;
                // With one language, any value except the enum default is accepted. With several
                // languages and en supported, only en is accepted. Otherwise the value must be
                // non-default and marked supported. Each rejection logs an error and keeps the old
                // value.
                if ( !_isMultiLang ) {
                    if ( value != default ( MageAppUILang ) )
                        _defaultLang = value;
                } else {
                    if ( supportedLang [ MageAppUILang.en ] ) {
                        if ( value == MageAppUILang.en )
                            _defaultLang = value;
                        else
                            Debug.LogError ( MgUnityExtension.AddTime ( "AppSettings:DefaultLang: '" ) + value + "' no suppoerted value!" );
                    } else {
                        if ( value != default ( MageAppUILang ) && supportedLang [ value ] )
                            _defaultLang = value;
                        else
                            Debug.LogError ( MgUnityExtension.AddTime ( "AppSettings:DefaultLang: '" ) + value + "' is not suppoerted lang!" );
                    }
                }
            }
        }

        public string defaultLangStr {
            get {
                // Rebuilds from defaultLang whenever the cache is empty, so a cleared cache is
                // refilled on the next read.
                if ( string.IsNullOrEmpty ( _defaultLangStr ) ) {
                    _defaultLangStr = MgUnityExtension.ConvertToString ( defaultLang );
                }
                return _defaultLangStr;
            }
        }
        #endregion

        #region UI Uris: home, texts, textures, sounds, clicks

        [ InspectorComment ( CommentType.None, "Сайт: домашняя страница" ) ]
		[ InspectorMargin ( 12 ) ]
		[ ShowInInspector ]
        // ReSharper disable once InconsistentNaming
        public string uriHome { get { return ""; } }

		[ Obsolete ("AppSettings.UI.Nested.cs - use property uriHome" ) ]
		public string UrlHome { get { return uriHome; } }

		[ InspectorComment ( CommentType.None, "Путь к текстовым assets в Resources" ) ]
		[ ShowInInspector ]
        public string uriTexts { get { return "UI/Texts/"; } }         // ReSharper disable once InconsistentNaming

		[ Obsolete ("AppSettings.UI.Nested.cs - use property uriTexts" ) ]
		public string UriTexts { get { return uriTexts; } }

		[ InspectorComment ( CommentType.None, "Путь к текстурам в Resources" ) ]
		[ ShowInInspector ]
        public string uriTextures { get { return "UI/Textures/"; } }      // ReSharper disable once InconsistentNaming

		[ Obsolete ("AppSettings.UI.Nested.cs - use property uriTextures" ) ]
		public string UriTextures { get { return uriTextures; } }

		[ InspectorComment ( CommentType.None, "Путь к звуковым эффектам в Resources" ) ]
		[ ShowInInspector ]
        public string uriSounds { get { return "UI/Sounds/"; } }          // ReSharper disable once InconsistentNaming

		[ Obsolete ("AppSettings.UI.Nested.cs - use property uriSounds" ) ]
		public string UriSounds { get { return uriSounds; } }

		/// <summary>
		/// An empty or null name falls back to "SingleClick".
		/// </summary>
		[ InspectorComment ( CommentType.None, "Имя аудиофайла клика" ) ]
		[ ShowInInspector ]
        public string clickName {
            get { return _clickName; }
            private
            set {
                if( !string.IsNullOrEmpty( value ) )
                    _clickName = value;
                else
                    _clickName = "SingleClick";
            }
        }

		/// <summary>
		/// NonSerialized, so every load starts from "SingleClick" no matter what was set before.
		/// </summary>
		[NonSerialized]
		private string _clickName = "SingleClick";

        /// <summary>
        /// Joins the sound folder and the click name, giving "UI/Sounds/SingleClick" by default.
        /// </summary>
        [ ShowInInspector ]
        public string uriClick { get { return uriSounds + clickName; } }
        #endregion

        /// <summary>
        /// Values from -2 to 300 are allowed. The default of -1 keeps the screen awake.
        /// </summary>
        [ InspectorComment ( CommentType.None, "Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2" ) ]
        [ InspectorRange ( -2, 300 ) ]
        public int sleepTimeout = -1;
    }
    #endregion

    [ InspectorHeader ( "Параметры UI: язык, Resources, UIView" ) ]
    [ InspectorCategory ( "UI" )]
    [ InspectorName ( "UI" ) ]
    [ InspectorOrder ( 30d )]
    [ ShowInInspector ]
    [ InspectorMargin ( 20 ) ]
    public UISettings ui;

	#region Obsolete: use field: ui
	/// <summary>
	/// Returns the same object as the ui field.
	/// </summary>
	[ Obsolete ( "use field: ui" ) ]
	[ InspectorHidePrimary ]
	public UISettings UI { get { return ui; } }
	#endregion

    #endregion

    #region Effects-Settings

    #region EffectSettings

    /// <summary>
    /// Default parameter sets for screen fading and for the dimmed backgrounds behind the parental
    /// gate and the cross-promotion banner.
    /// </summary>
    [ Serializable ]
    public class EffectSettings
    {
        [ InspectorTooltip ( "Параметры по умолчанию для ScreenFading" ) ]
        public Mage.Effects.FadingParams        fading;

        [ InspectorTooltip ( "Параметры по умолчанию для фона затемнения Parental Gate" ) ]
        public Mage.Effects.BackScreenParams    parentalGateBackScreen;

        [ InspectorTooltip ( "Параметры по умолчанию для фона затемнения банера Cross Promotion" ) ]
        public Mage.Effects.BackScreenParams    crossPromoBannerBackScreen;
    }
    #endregion

    [ InspectorHeader ( "Параметры Effects: fading" ) ]
    [ InspectorCategory ( "UI" )]
    [ InspectorOrder ( 30.1 ) ]
    [ InspectorMargin ( 20 ) ]
    [ ShowInInspector ]
    public EffectSettings effect;

    #region Obsolete: use field: effect

    /// <summary>
    /// Returns the same object as the effect field.
    /// </summary>
    [ InspectorHidePrimary ]
    [ Obsolete ( "use field: effect" ) ]
    public EffectSettings Effect { get { return effect; } }
    #endregion

    #endregion

    #region App. Platform.

	#region ActivePlatform

	/// <summary>
	/// Read live from MgUnityHelper.platform each time and not serialized, so it always shows the
	/// runtime platform.
	/// </summary>
	[FullInspector.NotSerialized]
	[ShowInInspector]
	[InspectorCategory ( "Services" ) ]
	[InspectorCategory ( "App Info" )]
	[InspectorHeader ( "Active Runtime Platform" )]
	[InspectorMargin ( 12 )]
	[InspectorOrder ( 49d )]
	[InspectorDivider]
	public MageAppPlatform     activePlatform { get { return MgUnityHelper.platform; } }
	#endregion

    #region Multi Touch

    /// <summary>
    /// Cached reference to the project's active platform settings, filled on the first read of
    /// usingInputMT.
    /// </summary>
    private PrjSettings.PrjPlatformSettings _prjActivePlatformSettings;

    [ InspectorCategory ( "App Info" ) ]
    [ InspectorHeader ( "Multi Touch" ) ]
    [ InspectorMargin ( 12 ) ]
    [ ShowInInspector ]
    [ InspectorDivider ]
    [ InspectorTooltip ( "для поддержки проектов без мультитач" ) ]
    [ InspectorOrder ( 48d ) ]
    public bool usingInputMT { 
		get { 
			// The first read fetches the settings from PrjSettings.instance and later reads reuse
			// that same reference, so a platform switch is seen only by a new object.
			if ( null == _prjActivePlatformSettings )
				_prjActivePlatformSettings = PrjSettings.instance.activePlatformSettings;
			return _prjActivePlatformSettings.usingInputMT;
		}
	}
    #endregion
    #endregion
}
#endregion
