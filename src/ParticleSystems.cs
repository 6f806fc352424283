using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's particles. Emitters spawn sprites into their layer; each particle flies outward from
/// its emitter's position, scales, turns and fades over its life, then its sprite goes back to a
/// pool for reuse. At most maxParticles live at once; an emitter added beyond maxEmitters pushes
/// out the oldest one.
/// </summary>
public class ParticleSystems
{
    private class Particle
    {
        public FSprite sprite;
        public ParticleEmitter emitter;
        public float x;
        public float y;
        public float speedX;
        public float speedY;
        public float rotationSpeed;
        public float age;
        public float life = 1;
    }

    private int _maxParticles;
    private int _maxEmitters;
    private ObjectPool<Particle> _particles = new ObjectPool<Particle>(() => new Particle(), 0);
    private List<ParticleEmitter> _emitters = new List<ParticleEmitter>();

    public ParticleSystems(int maxParticles, int maxEmitters)
    {
        this._maxParticles = maxParticles;
        this._maxEmitters = maxEmitters;
    }

    /// <summary>
    /// An emitter with default settings that spawns sprites of the element into the layer from the
    /// next Update; the Effects.InitEmitter_* methods set it up.
    /// </summary>
    public ParticleEmitter AddParticleEmitter(string elementName, FContainer layer)
    {
        if (this._emitters.Count >= this._maxEmitters)
        {
            this._emitters.RemoveAt(0);
        }

        ParticleEmitter emitter = new ParticleEmitter(elementName, layer);
        this._emitters.Add(emitter);
        return emitter;
    }

    /// <summary>
    /// Emits and moves the particles; a particle at game position (x, y) shows at
    /// (x - offsetX, y - offsetY) in its layer.
    /// </summary>
    public void Update(float time, float offsetX, float offsetY)
    {
        for (int i = this._particles.objects.Count - 1; i >= 0; i--)
        {
            Particle particle = this._particles.objects[i];
            particle.age += time;
            if (particle.age >= particle.life)
            {
                particle.sprite.RemoveFromContainer();
                this._particles.PutObject(particle);
            }
            else
            {
                this.UpdateParticle(particle, time, offsetX, offsetY);
            }
        }

        for (int i = this._emitters.Count - 1; i >= 0; i--)
        {
            ParticleEmitter emitter = this._emitters[i];
            emitter.timer -= time;
            if (emitter.timer <= 0)
            {
                this.Emit(emitter, offsetX, offsetY);
                if (emitter.interval > 0)
                {
                    emitter.timer += emitter.interval;
                }
                else
                {
                    this._emitters.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Removes every particle and emitter.
    /// </summary>
    public void Flush()
    {
        while (this._particles.objects.Count > 0)
        {
            Particle particle = this._particles.objects[0];
            particle.sprite.RemoveFromContainer();
            this._particles.PutObject(particle);
        }

        this._emitters.Clear();
    }

    private void Emit(ParticleEmitter emitter, float offsetX, float offsetY)
    {
        for (int i = 0; i < emitter.count && this._particles.objects.Count < this._maxParticles; i++)
        {
            Particle particle = this._particles.GetObject();
            if (particle.sprite == null)
            {
                particle.sprite = new FSprite(emitter.elementName);
            }
            else
            {
                particle.sprite.SetElementByName(emitter.elementName);
            }
            particle.sprite.shader = emitter.shader;
            particle.sprite.color = emitter.color;
            particle.sprite.rotation = NMRandom.Float(360);

            // The spawn offset and the flight share one random angle, so particles fly outward.
            float angle = NMRandom.Float(Mathf.PI * 2);
            float distance = NMRandom.Float(emitter.spawnRadius);
            float speed = emitter.speed + NMRandom.Range(-emitter.speedVariance, emitter.speedVariance);
            particle.x = emitter.position.x + Mathf.Cos(angle) * distance + NMRandom.Range(-0.5f, 0.5f) * emitter.spawnWidth;
            particle.y = emitter.position.y + Mathf.Sin(angle) * distance;
            particle.speedX = Mathf.Cos(angle) * speed;
            particle.speedY = Mathf.Sin(angle) * speed;
            particle.rotationSpeed = NMRandom.PlusMin() * emitter.rotationSpeed;
            particle.age = 0;
            particle.life = emitter.life + NMRandom.Range(-emitter.lifeVariance, emitter.lifeVariance);
            particle.emitter = emitter;

            emitter.layer.AddChild(particle.sprite);
            this.UpdateParticle(particle, 0, offsetX, offsetY);
        }
    }

    private void UpdateParticle(Particle particle, float time, float offsetX, float offsetY)
    {
        ParticleEmitter emitter = particle.emitter;

        particle.x += particle.speedX * time;
        particle.y += particle.speedY * time;

        float t = particle.age / particle.life;
        if (emitter.pulse)
        {
            t = NMMath.C_curve(t);
        }

        FSprite sprite = particle.sprite;
        sprite.x = particle.x - offsetX;
        sprite.y = particle.y - offsetY;
        sprite.rotation += particle.rotationSpeed * time;
        sprite.scale = NMMath.Lerp(emitter.scaleStart, emitter.scaleEnd, t);
        sprite.alpha = NMMath.Lerp(emitter.alphaStart, emitter.alphaEnd, t);
    }
}

/// <summary>
/// Where and how a ParticleSystems emitter spawns its particles. It emits count particles on the
/// next update, then every interval seconds, or only once when interval is 0.
/// </summary>
public class ParticleEmitter
{
    public string elementName;
    public FContainer layer;
    public FShader shader = FShader.Basic;

    public Vector2 position;
    /// <summary>Particles start up to this far from position, on the side they fly to.</summary>
    public float spawnRadius;
    /// <summary>Particles start anywhere along a horizontal line this wide, centred on position.</summary>
    public float spawnWidth;

    public int count = 1;
    public float interval;
    public float life = 1;
    public float lifeVariance;
    /// <summary>Outward speed in units per second.</summary>
    public float speed;
    public float speedVariance;
    /// <summary>Degrees per second, either way at random.</summary>
    public float rotationSpeed;

    public float scaleStart = 1;
    public float scaleEnd = 1;
    public float alphaStart = 1;
    public float alphaEnd;
    /// <summary>Scale and alpha go from start to end and back over the life (NMMath.C_curve).</summary>
    public bool pulse;
    public Color color = Color.white;

    public float timer;

    public ParticleEmitter(string elementName, FContainer layer)
    {
        this.elementName = elementName;
        this.layer = layer;
    }
}
