using UnityEngine;

/// <summary>
/// Banner loader slot of the plate top screen (Menu_PlateScript.bannerLoader); the plate draw
/// screen loads its banners itself.
/// </summary>
public class PlateBannerLoader : MonoBehaviour
{
}
