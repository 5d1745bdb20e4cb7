#region Imports

#endregion

/// <summary>
/// Открывает переданный URI в браузере или выполняет необходимые действия для URI отличных от http/s.
/// </summary>
public class UrlHomeButton : BaseOpenUrlButton
{
    #region MonoBehaviour
    
    public override string GetUri()
    {
        return AppSettings.instance.ui.uriHome;
    }

    #endregion
}
