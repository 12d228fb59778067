// Stand-in for the outline effect component: the effect's shaders cannot run here. A behaviour that
// keeps its mode, colour and width; being enabled means the outline would show.
using UnityEngine;

public class Outline : Behaviour
{
    public enum Mode
    {
        OutlineAll,
        OutlineVisible,
        OutlineHidden,
        OutlineAndSilhouette,
        SilhouetteOnly
    }

    public Mode OutlineMode { get; set; }

    public Color OutlineColor { get; set; } = Color.white;

    public float OutlineWidth { get; set; } = 2f;
}
