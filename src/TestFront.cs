/*
 * Plain data holder for two textures and an on-by-default flag.
 */
using UnityEngine;

public class TestFront {

  public Texture2D noiseTexture;
  public Texture2D coordTexture;

  public bool enabled = true;
}
