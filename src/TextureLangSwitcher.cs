/*
 * Swaps the renderer's main texture for a per-language texture loaded from Resources, and also the
 * alpha texture when the shader has an alpha property. DoInitAwake builds the path prefix from the
 * object name. OnChangeLangUI appends the language and loads with fallbacks.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class TextureLangSwitcher : BaseLangSwitcher
{
    public string rootLocation = "UI/Textures";

    /// <summary>
    /// Разделять по платформам AppStoteConfig или нет
    /// </summary>
    public bool splitPlatform;

    /// <summary>
    /// Суффикс пути до текстуры
    /// </summary>
    public string suffixTextureUri
    {
        get { return _suffixTextureUri; }
        set { _suffixTextureUri = value; }
    }

    private string _suffixTextureUri = string.Empty;

    private Renderer _renderer;

    protected override void DoInitAwake()
    {
        _renderer = GetComponent<Renderer>();
        if (splitPlatform)
        {
            // With splitPlatform, the prefix starts with the platform and active app store names,
            // giving "<platform>/<store>/UI/Textures/Logo_" for an object named Logo.
            _suffixTextureUri = MgUnityHelper.platform.ConvertToString()
                                + "/" + PrjSettings.instance.activePlatformSettings.appStore.ConvertToString()
                                + "/" + rootLocation + "/" + name + "_";
        }
        else
        {
            // Example: an object named Logo with the default root gives "UI/Textures/Logo_".
            _suffixTextureUri = rootLocation + "/" + name + "_";
        }
    }

    protected override void OnChangeLangUI(MageAppUILang newLang)
    {
        if (string.IsNullOrEmpty(rootLocation))
        {
            return;
        }

        var lang = newLang == MageAppUILang.UNI ? "uni" : newLang.GetName();
        // Fallback order: the language's own texture, then the "uni" one, then the configured
        // default language.
        var texture = Resources.Load<Texture2D>(_suffixTextureUri + lang);
        if (texture == null)
        {
            if (lang != "uni")
            {
                lang = "uni";
                texture = Resources.Load<Texture2D>(_suffixTextureUri + lang);
            }
            if (texture == null)
            {
                lang = AppSettings.instance.ui.defaultLangStr;
                texture = Resources.Load<Texture2D>(_suffixTextureUri + lang);
            }
        }

        if (texture != null)
        {
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }
            if (_renderer != null)
            {
                // Reading material gives this renderer its own material instance, so the change
                // doesn't reach other objects that share the material.
                var material = _renderer.material;

                material.mainTexture = texture;

                var mainAlphaTextureProp = string.Empty;

                // Uses the first property from the configured list that the material's shader has.
                for (int i = 0; i < AppConfig.propAlphaTextureInShader.Length; ++i)
                {
                    if (material.HasProperty(AppConfig.propAlphaTextureInShader[i]))
                    {
                        mainAlphaTextureProp = AppConfig.propAlphaTextureInShader[i];
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(mainAlphaTextureProp))
                {
                    // Loads the alpha texture with the same language that gave the main texture,
                    // adding "_Alpha".
                    texture = Resources.Load<Texture2D>(_suffixTextureUri + lang + "_Alpha");
                    material.SetTexture(mainAlphaTextureProp, texture);
                }
            }
        }
    }
}
