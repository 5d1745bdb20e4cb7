/*
 * An asset, created from the editor menu, that lists int and string settings, each with an enum
 * key, a default value and a cross-platform flag.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "RemoteSetting Param", menuName = "RemoteSettingParam")]
public class ContainRemoteSetting : ScriptableObject
{
    [System.Serializable]
    public class BaseParamInt
    {
        public ZB_KeyNameIntFromRemoteSettings keyName;
        public int defaultValue;
        public bool crossPlatform;
    }

    [System.Serializable]
    public class BaseParamString
    {
        public ZB_KeyNameStringFromRemoteSettings keyName;
        public string defaultValue;
        public bool crossPlatform;
    }

    public List<BaseParamInt> baseParamInt;
    [Space]
    public List<BaseParamString> baseParamString;
   
}
