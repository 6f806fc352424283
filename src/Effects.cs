using UnityEngine;

/// <summary>
/// Factories for the dialogs' common parts and the set-ups of the particle effects.
/// </summary>
public static class Effects
{
    public static FLabelShadow CreateHeader(string text)
    {
        FLabelShadow header = new FLabelShadow("Font_Big", text);
        header.color = Defines.HEADER_TEXT_COLOR;
        header.shadowOffsetX = 2;
        header.shadowOffsetY = -2;
        return header;
    }

    /// <summary>
    /// A button of the element with the text on it; FButtonScale widens the button when the text
    /// needs it.
    /// </summary>
    public static FButtonScale CreateBigButton(string elementName, string text)
    {
        FButtonScale button = new FButtonScale(elementName);
        button.AddLabel("Font", text, Color.white);
        return button;
    }

    /// <summary>
    /// Scales the label down so it is no wider than width; it is never scaled up.
    /// </summary>
    public static void ScaleToFitWidth(FLabel label, float width)
    {
        if (label.textRect.width > width)
        {
            label.scale = width / label.textRect.width;
        }
    }

    /// <summary>
    /// Scales the spacer down so it is no wider than width; it is never scaled up.
    /// </summary>
    public static void ScaleToFitWidth(FSpacer spacer, float width)
    {
        if (spacer.width > width)
        {
            spacer.scale = width / spacer.width;
        }
    }

    /// <summary>
    /// Keeps about count sparkles twinkling at random spots within radius until the system is
    /// flushed.
    /// </summary>
    public static void InitEmitter_Medal_Sparkle(ParticleEmitter emitter, Vector2 position, float radius, int count)
    {
        emitter.position = position;
        emitter.spawnRadius = radius;
        emitter.life = 1.2f;
        emitter.lifeVariance = 0.3f;
        emitter.interval = emitter.life / count;
        emitter.rotationSpeed = 90;
        emitter.scaleStart = 0;
        emitter.scaleEnd = 1;
        emitter.alphaStart = 0;
        emitter.alphaEnd = 1;
        emitter.pulse = true;
    }

    /// <summary>
    /// One ray halo that grows to scale while it turns and fades.
    /// </summary>
    public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter emitter, Vector2 position, float scale)
    {
        emitter.position = position;
        emitter.life = 1;
        emitter.rotationSpeed = 60;
        emitter.scaleStart = scale * 0.5f;
        emitter.scaleEnd = scale;
    }

    /// <summary>
    /// A burst of stars from within radius, flying out about one radius while they shrink and fade.
    /// </summary>
    public static void InitEmitter_Medal_Star_Blast(ParticleEmitter emitter, Vector2 position, float radius)
    {
        emitter.position = position;
        emitter.spawnRadius = radius;
        emitter.count = 16;
        emitter.life = 0.6f;
        emitter.lifeVariance = 0.2f;
        emitter.speed = radius * 1.5f;
        emitter.speedVariance = radius * 0.5f;
        emitter.rotationSpeed = 180;
        emitter.scaleEnd = 0.25f;
    }

    /// <summary>
    /// A burst of stars along a horizontal line width wide, flying out a little while they shrink
    /// and fade.
    /// </summary>
    public static void InitEmitter_Line_Star_Blast(ParticleEmitter emitter, Vector2 position, float width)
    {
        emitter.position = position;
        emitter.spawnWidth = width;
        emitter.count = 24;
        emitter.life = 0.8f;
        emitter.lifeVariance = 0.3f;
        emitter.speed = 80;
        emitter.speedVariance = 40;
        emitter.rotationSpeed = 180;
        emitter.scaleStart = 0.8f;
        emitter.scaleEnd = 0.2f;
    }
}
