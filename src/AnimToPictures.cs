/*
 * Renders the attached camera into numbered PNG files while keeping game time frozen between
 * captures. Start sizes an offscreen render texture and a readback texture once. Update sets the
 * time scale to zero on every frame and lets time run at speed only on stepped frames. On every
 * skip+1th step it renders into the render texture, and Capture reads that texture back and writes
 * the next file.
 */
using UnityEngine;
using System.IO;

[RequireComponent(typeof(Camera))]
public class AnimToPictures : MonoBehaviour
{
  public string path = "./stickers/anim_pers1/pers";
  [Range(0.1f, 2f)]
  public float scaleFrame = 0.5f;
  public bool play=true;
  public float speed = 1f;
  [Range(0, 5)]
  public int skip=3;
  bool _step;
  int _frame = 0;
  int _tex_width = 300;
  int _tex_height = 300;
  string _file_path;
  int _skips;
  RenderTexture _rt;
  Texture2D _tex;
  Camera _cam;
  // Use this for initialization
  void Start () {
    Time.timeScale = 0;
    _cam = gameObject.GetComponent<Camera>();
    // Height is twice the orthographic size times scaleFrame; width follows the aspect, and both
    // are truncated. For example, size 5, scale 0.5 and aspect 1.5 give a 7x5 texture.
    var h = scaleFrame * 2 * _cam.orthographicSize;
    var w = _cam.aspect * h;
    _tex_height = (int)h;
    _tex_width = (int)w;
    _rt = new RenderTexture(_tex_width, _tex_height, 24, RenderTextureFormat.ARGB32);
    _tex = new Texture2D(_tex_width, _tex_height, TextureFormat.RGBA32, false);
  }
  
  // Update is called once per frame
  void Update () {
    Time.timeScale = 0;
    _file_path = null;
    if(play)
    {
      _step = true;
    }
    if(!_step) return;
    _step = false;
    Time.timeScale = speed;
    // _skips starts at 0, so the first step captures. With skip 3, the next three steps only count
    // down, which gives one file per four steps.
    if(_skips <= 0)
    {
      // The frame number is zero-padded to three digits, e.g. frame 7 writes path_007.png.
      _file_path = path + "_" + string.Format ("{0:000}", _frame) + ".png";
      _cam.targetTexture = _rt;
      _cam.Render(); 
      Capture();
      _cam.targetTexture = null;
      _frame++;
      _skips = skip;
      return;
    }
    _skips--;
  }
  void Capture()
  {
    if(_file_path == null) return;
    var folder = Path.GetDirectoryName(_file_path);
    if(Directory.Exists(folder) == false) Directory.CreateDirectory(folder);
    RenderTexture.active = _rt;
    // ReadPixels copies from RenderTexture.active, so the render texture must be made active
    // first.
    _tex.ReadPixels(new Rect(0, 0, _tex_width, _tex_height), 0, 0);  
    byte[] bytes = _tex.EncodeToPNG();
    RenderTexture.active = null;
    File.WriteAllBytes (_file_path, bytes);
    Debug.Log(_file_path);
  }
}
