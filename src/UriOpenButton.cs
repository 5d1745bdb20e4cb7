/*
 * Opens a link chosen for the running platform: GetUri looks up MgUnityHelper.platform in the uri
 * map and passes defaultUri as the fallback.
 */
#region Imports
using FullInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// Открывает переданный URI в браузере или выполняет необходимые действия для URL отличных от http/s.
/// </summary>
[DisallowMultipleComponent]
public class UriOpenButton : BaseOpenUrlButton
{
    #region MonoBehaviour

    [InspectorOrder (1)]
	[InspectorCategory ("Action")]
	[InspectorMargin (12)]
	public string defaultUri = null;

    [InspectorOrder (2)]
    [InspectorCategory ("Action")]
    [ShowInInspector]
    public Dictionary<MageAppPlatform, string> uri 
    {
        get
        {
            // A null or empty map is replaced on read with iOS and Android entries holding
            // defaultUri as it is at that moment. Once filled, the map is no longer empty, so
            // later changes to defaultUri do not reach those entries.
            if (_uri == null) _uri = new Dictionary<MageAppPlatform, string> ();
            if (_uri.Count < 1)
            {
                _uri = new Dictionary<MageAppPlatform, string>
                {
                    { MageAppPlatform.ios, defaultUri },
                    { MageAppPlatform.android, defaultUri }
                };
            }
            return _uri;
        }
        private set
        {
            _uri = value;
        }
    }
    [SerializeField]
    [InspectorHidePrimary]
    private Dictionary<MageAppPlatform, string> _uri = null;

    public override string GetUri()
    {
        return uri.SafeGet(MgUnityHelper.platform, defaultUri);
    }

    #endregion
}
