/*
 * Publishes the attached point light's position and colour as global shader vectors after every
 * frame's updates. Lights of any other type leave the globals at their last values.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class BelderoUberLight : MonoBehaviour
{
	Light _light;
	void Start ()
	{
		_light = GetComponent<Light>();
	}
	
	void LateUpdate ()
	{
		if(!_light) return;
		if(_light.type != LightType.Point) return;
		
		Vector4  lightPos = _light.transform.position;
		// w carries the inverse squared range, e.g. range 10 gives 0.01.
		lightPos.w = 1f/(_light.range * _light.range);
		
		Vector4 lightCol;
		lightCol.x = _light.color.r;
		lightCol.y = _light.color.g;
		lightCol.z = _light.color.b;
		// The colour vector carries intensity in w, so shaders get both from one global.
		lightCol.w = _light.intensity;
		
		Shader.SetGlobalVector ("_LightPosSize", lightPos);
		Shader.SetGlobalVector ("_LightColor", lightCol);
	}
}
