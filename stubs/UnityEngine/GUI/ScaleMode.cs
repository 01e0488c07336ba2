// Stand-in for UnityEngine's ScaleMode: how an image fits its area (the game's FitViewport reuses it for cameras).
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
}
