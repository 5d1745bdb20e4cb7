/*
 * Seeds PlayMaker global variables from per-entry defaults, storing each value in PlayerPrefs
 * under "Total/" plus the entry name. In the editor, SetGlobalValue creates any missing int,
 * string or float globals with those names. At runtime, Start passes each RemoteVar entry to
 * LoadRemoteVariable, which writes the default into PlayerPrefs unless loadOnce keeps a stored
 * value, then copies the stored value into the matching global. GetDefaultValue parses the default
 * into the shared defValue fields, which LoadRemoteVariable reads right after.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class DK_FF3_LoadRemoteSettings : MonoBehaviour 
{
    [System.Serializable]
    public class RemoteVariable
    {
        public string RemoteVariableName = "";
        public variableType varType;//тип удаленной переменной
        public string defaultValue;// значение по умолчанию только для чтения
        public bool loadOnce;//считывать только один раз и не перезаписывать
        public bool isCrossPlatform;//кросплатформенный
    }

    public RemoteVariable[] RemoteVar;	// массив парамеьров для рассмотрения

    string defValueString;	// строковое значение по умолчанию
    float defValueFloat;	// вещественное значение по умолчанию
    int defValueInt;		//целочисленное значение по умолчанию
    bool defValueBool;		//логическое значение по умолчания

    void Start () 
    {
        for(int i = 0; i < RemoteVar.Length; i++)
        {
            LoadRemoteVariable(RemoteVar[i]);
        }
    }

    //создать глобальные переменные в фсм самих себя. 
    // не забыть сохранить префаб

    [ContextMenu("Create Global Variables")]
    public void SetGlobalValue()
    {
        // An entry whose global already exists is skipped, so running this again adds nothing.
        for(int i = 0; i < RemoteVar.Length; i++)
        {
            RemoteVariable _RV = RemoteVar[i];

            switch(_RV.varType)
            {
                case variableType.intType:
                    if(FsmVariables.GlobalVariables.FindFsmInt("Total/" + _RV.RemoteVariableName) == null)
                    {
                        FsmInt[] ints;
                        // Global arrays have a fixed length, so a new array one longer is filled
                        // with the existing variables, the new variable is placed last, and the
                        // array is assigned back.
                        ints = new FsmInt[FsmVariables.GlobalVariables.IntVariables.Length + 1];

                        for(int j = 0; j < ints.Length - 1; j++)
                        {
                            ints[j] = FsmVariables.GlobalVariables.IntVariables[j];
                        }

                        ints[ints.Length - 1] = new FsmInt("Total/" + _RV.RemoteVariableName);
                        FsmVariables.GlobalVariables.IntVariables = ints;
                    }

                break;

                case variableType.stringType:
                    if(FsmVariables.GlobalVariables.FindFsmString("Total/" + _RV.RemoteVariableName) == null)
                    {
                        FsmString[] strings = new FsmString[FsmVariables.GlobalVariables.StringVariables.Length + 1];

                        for(int j = 0; j < strings.Length - 1; j++)
                        {
                            strings[j] = FsmVariables.GlobalVariables.StringVariables[j];
                        }

                        strings[strings.Length - 1] = new FsmString("Total/" + _RV.RemoteVariableName);
                        FsmVariables.GlobalVariables.StringVariables = strings;
                    }
                    break;

                case variableType.floatType:
                    if(FsmVariables.GlobalVariables.FindFsmFloat("Total/" + _RV.RemoteVariableName) == null)
                    {
                        FsmFloat[] floats = new FsmFloat[FsmVariables.GlobalVariables.FloatVariables.Length + 1];

                        for(int j = 0; j < floats.Length - 1; j++)
                        {
                            floats[j] = FsmVariables.GlobalVariables.FloatVariables[j];
                        }

                        floats[floats.Length - 1] = new FsmFloat("Total/" + _RV.RemoteVariableName);
                        FsmVariables.GlobalVariables.FloatVariables = floats;
                    }
                break;
            }
        }
    }

    //проверить есть ли ключ с присвоением ему значения присвоить значение переменной

    void LoadRemoteVariable(RemoteVariable rv)
    {
        // The default is written when loadOnce is off, which overwrites the stored value on every
        // start, or when no value has been stored yet. With loadOnce on and a key present, the
        // stored value survives.
        if( (!rv.loadOnce) || (!PlayerPrefs.HasKey("Total/"+rv.RemoteVariableName)) )
        {
            // This must run before the switch, which reads the defValue field it fills.
            GetDefaultValue(rv);

            switch(rv.varType)
            {
                case variableType.intType:
                    PlayerPrefs.SetInt("Total/"+ rv.RemoteVariableName, defValueInt);
                break;

                case variableType.stringType:
                    PlayerPrefs.SetString("Total/"+ rv.RemoteVariableName, defValueString);
                break;

                case variableType.floatType:
                    PlayerPrefs.SetFloat("Total/"+ rv.RemoteVariableName, defValueFloat);
                break;
              }
        }

        PlayerPrefs.Save();

        // The value is read back from PlayerPrefs rather than taken from the default, so a value
        // kept by loadOnce reaches the global. For example, the name "Coins" reads the key
        // "Total/Coins" and sets the global int "Total/Coins".
        switch(rv.varType)
        {
            case variableType.intType:
                int intValue = PlayerPrefs.GetInt("Total/"+ rv.RemoteVariableName);
                // This expects the global created beforehand by SetGlobalValue under the same
                // name.
                FsmInt fi = FsmVariables.GlobalVariables.GetFsmInt("Total/" + rv.RemoteVariableName);
                fi.Value = intValue;
            break;

            case variableType.stringType:
                string stringValue = PlayerPrefs.GetString("Total/"+ rv.RemoteVariableName);
                FsmString fs = FsmVariables.GlobalVariables.GetFsmString("Total/" + rv.RemoteVariableName);                
                fs.Value = stringValue;
            break;

            case variableType.floatType:
                float floatValue = PlayerPrefs.GetFloat("Total/"+ rv.RemoteVariableName);
                FsmFloat ff = FsmVariables.GlobalVariables.GetFsmFloat("Total/" + rv.RemoteVariableName);                
                ff.Value = floatValue;
            break;
        }
    }

    //Получим значение по умолчанию для нужного типа
    void GetDefaultValue(RemoteVariable rv)
    {
        // Types other than int, string and float leave every field unchanged.
        switch(rv.varType)
        {
            case variableType.intType:
                // Int parsing uses the current culture, while float parsing uses the invariant
                // culture, so "0.25" reads as 0.25 on any device locale. Text that doesn't parse
                // throws.
                defValueInt = System.Convert.ToInt32(rv.defaultValue);
            break;

            case variableType.stringType:
                defValueString = rv.defaultValue;
            break;

            case variableType.floatType:
                defValueFloat = (float)System.Convert.ToDouble(rv.defaultValue, System.Globalization.CultureInfo.InvariantCulture);
            break;
          }
    }
}
