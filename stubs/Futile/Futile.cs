// Stands in for the Futile 2D framework's core (Futile, FScreen, FAtlasManager, FAtlasElement,
// FFont, FTextParams, FShader, FFacetType, FRenderLayer, FRenderer, FMatrix), written from the
// game's calls. Nothing is drawn: atlases are lists of element names and sizes, fonts are metrics,
// and DescribeStages() lists what the stages would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The framework's entry point. The host adds it to a GameObject; the game calls Init() and then
/// AddStage() for its extra stages. Each frame it hands the touches to the touch manager and then
/// raises SignalUpdate.
/// </summary>
public class Futile : MonoBehaviour
{
    public delegate void FutileUpdateDelegate();

    public static Futile instance { get; private set; }
    public static FScreen screen { get; private set; }
    public static FStage stage { get; private set; }
    public static FAtlasManager atlasManager { get; private set; }
    public static FTouchManager touchManager { get; private set; }
    public static FAtlasElement whiteElement { get; private set; }

    internal static List<FStage> stages = new List<FStage>();

    private List<FutileUpdateDelegate> _updateDelegates = new List<FutileUpdateDelegate>();

    /// <summary>Handlers may add or remove handlers while it is raised; removed ones are not called.</summary>
    public event FutileUpdateDelegate SignalUpdate
    {
        add { _updateDelegates.Add(value); }
        remove { _updateDelegates.Remove(value); }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>Sets up the screen from Screen.width/height, the managers and Futile.stage.</summary>
    public void Init()
    {
        instance = this;
        screen = new FScreen(Screen.width, Screen.height);
        atlasManager = new FAtlasManager();
        touchManager = new FTouchManager();
        whiteElement = atlasManager.AddElement("Futile_White", 16f, 16f);
        stages = new List<FStage>();
        stage = new FStage("Futile.stage");
        AddStage(stage);
    }

    /// <summary>Appends a stage: it is drawn over the earlier ones and offered touches before them.</summary>
    public static void AddStage(FStage stageToAdd)
    {
        AddStageAtIndex(stageToAdd, stages.Count);
    }

    public static void AddStageAtIndex(FStage stageToAdd, int index)
    {
        stages.Insert(Math.Min(index, stages.Count), stageToAdd);
        stageToAdd.HandleAddedToFutile();
    }

    private void Update()
    {
        if (touchManager == null)
        {
            return;
        }
        touchManager.Update();
        foreach (FutileUpdateDelegate updateDelegate in _updateDelegates.ToArray())
        {
            if (_updateDelegates.Contains(updateDelegate))
            {
                updateDelegate();
            }
        }
    }

    /// <summary>
    /// One line a stage, then one line for each sprite (by element name) and label (by text) that
    /// is visible, not fully transparent and at least partly on screen, in drawing order, with its
    /// global centre and size.
    /// </summary>
    public static string DescribeStages()
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < stages.Count; i++)
        {
            text.Append("stage ").Append(i).Append(' ').Append(stages[i].name).Append('\n');
            Describe(stages[i], 1f, text);
        }
        return text.ToString();
    }

    private static void Describe(FNode node, float parentAlpha, StringBuilder text)
    {
        if (!node.isVisible)
        {
            return;
        }
        float alpha = parentAlpha * node.alpha;
        if (node is FContainer container)
        {
            foreach (FNode child in container.children.ToArray())
            {
                Describe(child, alpha, text);
            }
            return;
        }
        Rect rect;
        string what;
        if (node is FLabel label)
        {
            rect = label.textRect;
            what = "\"" + label.text.Replace("\n", "\\n") + "\"";
        }
        else if (node is FSprite sprite && sprite.element != null)
        {
            rect = sprite.textureRect;
            what = sprite.element.name;
        }
        else
        {
            return;
        }
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (Vector2 corner in new[] { new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMax, rect.yMin), new Vector2(rect.xMin, rect.yMax), new Vector2(rect.xMax, rect.yMax) })
        {
            Vector2 p = node.LocalToGlobal(corner);
            minX = Math.Min(minX, p.x);
            minY = Math.Min(minY, p.y);
            maxX = Math.Max(maxX, p.x);
            maxY = Math.Max(maxY, p.y);
        }
        if (alpha <= 0f || maxX < -screen.halfWidth || minX > screen.halfWidth || maxY < -screen.halfHeight || minY > screen.halfHeight)
        {
            return;
        }
        text.Append(FormattableString.Invariant($"  {node.GetType().Name} {what} at ({(minX + maxX) / 2f:0.#}, {(minY + maxY) / 2f:0.#}) size {maxX - minX:0.#}x{maxY - minY:0.#}"));
        if (alpha < 1f)
        {
            text.Append(FormattableString.Invariant($" alpha {alpha:0.##}"));
        }
        text.Append('\n');
    }
}

public class FScreen
{
    public float width;
    public float height;
    public float halfWidth;
    public float halfHeight;

    public FScreen(float width, float height)
    {
        this.width = width;
        this.height = height;
        halfWidth = width * 0.5f;
        halfHeight = height * 0.5f;
    }
}

public class FAtlasElement
{
    public string name;
    public Rect sourceRect;
    public Vector2 sourceSize;
    public Vector2 uvTopLeft = new Vector2(0f, 1f);
    public Vector2 uvTopRight = new Vector2(1f, 1f);
    public Vector2 uvBottomRight = new Vector2(1f, 0f);
    public Vector2 uvBottomLeft = new Vector2(0f, 0f);

    public FAtlasElement(string name, float width, float height)
    {
        this.name = name;
        sourceRect = new Rect(0f, 0f, width, height);
        sourceSize = new Vector2(width, height);
    }
}

/// <summary>Font metrics: every glyph is charWidth wide, every line lineHeight high.</summary>
public class FFont
{
    public string name;
    public float charWidth;
    public float lineHeight;
    public float offsetX;
    public float offsetY;
}

public class FTextParams
{
    /// <summary>Added to the font's line height between lines.</summary>
    public float lineHeightOffset;
}

/// <summary>
/// Holds the elements of the loaded atlases (read from Resources as lines "name width height") and
/// the fonts (lines "charWidth n" and "lineHeight n").
/// </summary>
public class FAtlasManager
{
    private Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
    private Dictionary<string, List<string>> _atlases = new Dictionary<string, List<string>>();
    private Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

    public void LoadAtlas(string atlasPath)
    {
        List<string> names = new List<string>();
        foreach (string[] words in ReadLines(atlasPath))
        {
            AddElement(words[0], ParseFloat(words[1]), ParseFloat(words[2]));
            names.Add(words[0]);
        }
        _atlases[atlasPath] = names;
    }

    /// <summary>Forgets the atlas's elements; an atlas that was never loaded is ignored.</summary>
    public void UnloadAtlas(string atlasPath)
    {
        if (_atlases.TryGetValue(atlasPath, out List<string> names))
        {
            names.ForEach(RemoveElement);
            _atlases.Remove(atlasPath);
        }
    }

    public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
    {
        FFont font = new FFont { name = name, offsetX = offsetX, offsetY = offsetY };
        foreach (string[] words in ReadLines(configPath))
        {
            if (words[0] == "charWidth")
            {
                font.charWidth = ParseFloat(words[1]);
            }
            else if (words[0] == "lineHeight")
            {
                font.lineHeight = ParseFloat(words[1]);
            }
        }
        _fonts[name] = font;
    }

    /// <summary>Registers an element made at run time (a texture, or Futile_White).</summary>
    public FAtlasElement AddElement(string name, float width, float height)
    {
        FAtlasElement element = new FAtlasElement(name, width, height);
        _elements[name] = element;
        return element;
    }

    public FAtlasElement AddElement(string name, Texture texture)
    {
        return AddElement(name, texture.width, texture.height);
    }

    public void RemoveElement(string name)
    {
        _elements.Remove(name);
    }

    public FAtlasElement GetElementWithName(string elementName)
    {
        if (!_elements.TryGetValue(elementName, out FAtlasElement element))
        {
            throw new KeyNotFoundException("Futile: no element named '" + elementName + "'");
        }
        return element;
    }

    public bool DoesContainElementWithName(string elementName)
    {
        return _elements.ContainsKey(elementName);
    }

    public FFont GetFontWithName(string fontName)
    {
        if (!_fonts.TryGetValue(fontName, out FFont font))
        {
            throw new KeyNotFoundException("Futile: no font named '" + fontName + "'");
        }
        return font;
    }

    private static IEnumerable<string[]> ReadLines(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            throw new ArgumentException("Futile: no resource '" + path + "'");
        }
        foreach (string line in asset.text.Split('\n'))
        {
            string trimmed = line.Trim();
            if (trimmed.Length > 0 && !trimmed.StartsWith("#"))
            {
                yield return trimmed.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }

    private static float ParseFloat(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}

public class FShader
{
    public static FShader Basic = new FShader("Basic");
    public static FShader Additive = new FShader("Additive");
    public static FShader SolidColored = new FShader("SolidColored");

    public string name;

    public FShader(string name)
    {
        this.name = name;
    }
}

public enum FFacetType
{
    Quad
}

/// <summary>Where a drawn node would write its mesh; nothing is drawn, so the arrays stay empty.</summary>
public class FRenderLayer
{
    public Vector3[] vertices = new Vector3[0];
    public Vector2[] uvs = new Vector2[0];
    public Color[] colors = new Color[0];

    public void HandleVertsChange()
    {
    }
}

public class FRenderer
{
    /// <summary>Nothing is drawn.</summary>
    public void Update()
    {
    }
}

/// <summary>
/// A 2D affine transform: x' = a*x + c*y + tx, y' = b*x + d*y + ty.
/// </summary>
public class FMatrix
{
    public float a = 1f;
    public float b;
    public float c;
    public float d = 1f;
    public float tx;
    public float ty;

    /// <summary>
    /// Scale, then rotate by rotation degrees clockwise (y points up), then move to (x, y); when a
    /// parent is given, its transform follows.
    /// </summary>
    public void SetNode(float x, float y, float scaleX, float scaleY, float rotation, FMatrix parent)
    {
        double radians = rotation * Math.PI / 180.0;
        float cos = (float)Math.Cos(radians);
        float sin = (float)Math.Sin(radians);
        float la = scaleX * cos, lb = -scaleX * sin, lc = scaleY * sin, ld = scaleY * cos;
        if (parent == null)
        {
            a = la; b = lb; c = lc; d = ld; tx = x; ty = y;
            return;
        }
        a = parent.a * la + parent.c * lb;
        b = parent.b * la + parent.d * lb;
        c = parent.a * lc + parent.c * ld;
        d = parent.b * lc + parent.d * ld;
        tx = parent.a * x + parent.c * y + parent.tx;
        ty = parent.b * x + parent.d * y + parent.ty;
    }

    public Vector2 Transform(Vector2 v)
    {
        return new Vector2(a * v.x + c * v.y + tx, b * v.x + d * v.y + ty);
    }

    public Vector2 InverseTransform(Vector2 v)
    {
        float det = a * d - b * c;
        float dx = v.x - tx;
        float dy = v.y - ty;
        return new Vector2((d * dx - c * dy) / det, (a * dy - b * dx) / det);
    }

    public void ApplyVector3FromLocalVector2(ref Vector3 outVector, Vector2 localVector, float z)
    {
        Vector2 p = Transform(localVector);
        outVector = new Vector3(p.x, p.y, z);
    }
}
