#region Imports

#endregion

/// <summary>
/// Переход на сайт разработчика. Меняем uri для других платформ.
/// </summary>
public class DevPageButton : BaseOpenUrlButton
{
    #region MonoBehaviour
    
    public override string GetUri()
    {
        return MgCommonUtils.GetAppsDevUri();
    }

    #endregion
}
