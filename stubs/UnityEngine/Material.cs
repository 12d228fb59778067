// Stand-in for UnityEngine.Material: the engine cannot run here. Keeps its colour, float and int
// properties by id so that scripts and the host can read back what was set.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores colour and float properties by property id, with ints kept as floats; a colour that
    /// was never set reads as white.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color c) ? c : Color.white;

        public Color GetColor(string propertyName) => GetColor(Shader.PropertyToID(propertyName));

        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        public void SetColor(string propertyName, Color value) => SetColor(Shader.PropertyToID(propertyName), value);

        public float GetFloat(string propertyName) => floats.TryGetValue(Shader.PropertyToID(propertyName), out float f) ? f : 0f;

        public void SetFloat(string propertyName, float value) => floats[Shader.PropertyToID(propertyName)] = value;

        public int GetInt(string propertyName) => (int)GetFloat(propertyName);

        public void SetInt(string propertyName, int value) => SetFloat(propertyName, value);
    }
}
