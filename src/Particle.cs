/*
 * Spawns and animates short-lived bursts of sprites. Constructing a ParticleSystem with a position
 * and a preset type picks the particle count, start speed, sprite index, lifetime and per-frame
 * gravity, then creates every particle at once with a type-specific heading or offset. Update must
 * be called once per frame: it recolours, spins, slows or rescales each particle by type, moves it
 * along its heading plus gravity, ages it and removes it once it reaches MaxLifetime. Draw then
 * renders the remaining particles with whatever texture the caller passes, each centred on its
 * position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheCollector
{
    /// <summary>
    /// Per-particle state, changed in place by ParticleSystem.Update. Rotation is both the movement
    /// heading and the sprite angle, in radians, because it goes to Math.Sin, Math.Cos and
    /// SpriteBatch.Draw.
    /// </summary>
    public class Particle
    {
        public Color color = Color.White;
        public Vector2 Position;
        public float Rotation;
        public float Speed;
        public float Age;
        /// <summary>
        /// Stays 1 except for impact_small and explosion_large, which recompute it every frame.
        /// </summary>
        public float scale = 1;
        /// <summary>
        /// Rebuilt on every Update from the particle's position and rotation.
        /// </summary>
        public Matrix transform;
    }
    
    public class ParticleSystem
    {
        public enum particleSystemType
        {
            poof,
            damage_powerCels,
            debris_explode,
            large_ring,
            impact_small,
            explosion_large,
            bomb_small,
            boss_beam
        }
        /// <summary>
        /// Fixed at construction; it selects the branch taken in both the constructor and Update.
        /// </summary>
        public particleSystemType psTYPE;

        /// <summary>
        /// Measured in Update calls rather than seconds, because Age grows by one per call.
        /// </summary>
        public float MaxLifetime;
        public Texture2D tex;
        public Rectangle rect;
        /// <summary>
        /// False unless a caller sets it; when true, expired particles that still have positive
        /// speed respawn at Position.
        /// </summary>
        public bool isFountain;
        public Random rand = new Random();
        /// <summary>
        /// Set per type by the constructor and never read here; Draw uses the texture it is given.
        /// </summary>
        public int SpriteRef = 5;
        /// <summary>
        /// Added to the position unchanged every frame, so it gives a constant drift, not an
        /// acceleration. It stays zero for the first four types.
        /// </summary>
        private Vector2 gravity = new Vector2(0, 0);
        /// <summary>
        /// The spawn point, and the point a fountain particle returns to when it respawns.
        /// </summary>
        public Vector2 Position = new Vector2(0,0);
        public List<Particle> particles = new List<Particle>();

        public ParticleSystem(Vector2 position, particleSystemType systemType)
        {
            psTYPE = systemType;

            int count=0;
            int speed=0;

                    
            Position = position;
            particles.Clear();
             
            // The presets: count is the number of particles, speed is each particle's starting
            // pixels per frame, and MaxLifetime is the number of frames a particle lives.
            switch (psTYPE)
            {
                case particleSystemType.poof:
                    count = 50;
                    speed = 5;
                    SpriteRef = (int)MyMediaManager.TRANSPARENTTEXTURES.star_orange_variant_3;
                    MaxLifetime = 40;
                    break;
                case particleSystemType.damage_powerCels:
                    count = 1;
                    speed = 7;
                    SpriteRef = (int)MyMediaManager.TRANSPARENTTEXTURES.star_orange_variant_3;
                    MaxLifetime = 100;
                    break;
                case particleSystemType.debris_explode:
                    count = 100;
                    speed = 5;
                    SpriteRef = (int)MyMediaManager.TRANSPARENTTEXTURES.efekti_part_51;
                    MaxLifetime = 40;
                    break;
                case particleSystemType.large_ring:
                    count = 100;
                    speed = 2;
                    SpriteRef = (int)MyMediaManager.TRANSPARENTTEXTURES.efekti_part_51;
                    MaxLifetime = 40;
                    break;
                case particleSystemType.impact_small:
                    count = 25;
                    speed = 1;
                    SpriteRef = (int)MyMediaManager.TRANSPARENTTEXTURES.efekti_part_27;
                    MaxLifetime = 140;
                    gravity = new Vector2(0, .1f);
                    break;
                case particleSystemType.explosion_large:
                    count = 204;
                    speed = 1;
                    SpriteRef = (int)MyMediaManager.TRANSPARENTTEXTURES.efekti_part_27;
                    MaxLifetime = 140;
                    gravity = new Vector2(0, 2f);
                    break;
                case particleSystemType.bomb_small:
                    count = 55;
                    speed = 1;
                    SpriteRef = 38;
                    MaxLifetime = 30;
                    gravity = new Vector2(0, 0);
                    break;
                case particleSystemType.boss_beam:
                    count = 235;
                    speed = 2;
                    SpriteRef = (int)MyMediaManager.TRANSPARENTTEXTURES.efekti_part_27;
                    MaxLifetime = 40;
                    gravity = new Vector2(0, 2.5f );
                    break;
            }

            for (int i = 0; i < count; i++)
            {
                Particle particle = new Particle();
                particle.Position = position;
                particle.Speed = speed;
                switch (psTYPE)
                {
                    case particleSystemType.poof:
                        // NextDouble returns a value below 1, so the start heading lies between 0
                        // and 1 radian.
                        particle.Rotation = (float)rand.NextDouble() % 360;
                        break;
                    case particleSystemType.damage_powerCels:
                        // The single damage particle starts 35 pixels right of the spawn point,
                        // with rotation 0.
                        particle.Position = new Vector2(position.X + 35, position.Y);
                        break;
                    case particleSystemType.large_ring:
                        particle.Rotation = (float)rand.NextDouble() % 360;
                        break;
                    case particleSystemType.debris_explode:
                        particle.Rotation = (float)rand.NextDouble() % 360;
                        break;
                    case particleSystemType.impact_small:
                        particle.Speed += (float)rand.NextDouble();
                        // The headings are spread evenly round the full circle: with 25 particles
                        // each one turns a further 2π / 25 radians.
                        particle.Rotation += i * (MathHelper.TwoPi / count);
                        break;
                    case particleSystemType.explosion_large:
                        particle.Speed += (float)rand.NextDouble();
                        particle.Rotation += i * (MathHelper.TwoPi / count);
                        break;
                    case particleSystemType.bomb_small:
                        particle.Speed += (float)rand.NextDouble();
                        particle.Rotation += i * (MathHelper.TwoPi / count);
                        break;
                    case particleSystemType.boss_beam:
                        // This parses as (i * NextDouble) % 2, which lies below 2, so each beam
                        // particle's speed is from 2 up to just under 4.
                        particle.Speed += i*(float)rand.NextDouble() % 2;
                        particle.Rotation += i * (MathHelper.TwoPi / count);
                        break;
                }
                
                particles.Add(particle);
            }
        }

        public void Update()
        {
            for (int i = 0; i < particles.Count; i++)
            {
                // Computed from the life left before this frame's increment, so the particle
                // fades from opaque towards clear as it ages.
                byte particleTransparency = (byte)(255.0f * ((MaxLifetime - particles[i].Age) / MaxLifetime));
                byte particleR = 255;
                byte particleG = 255;
                byte particleB = 255;

                switch (psTYPE)
                {
                    case particleSystemType.poof:
                        // A random spin of up to 360 radians every frame, so the heading jumps
                        // about and the particle jitters instead of travelling straight.
                        particles[i].Rotation += (float)(360 * rand.NextDouble());
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        break;
                    case particleSystemType.damage_powerCels:
                        // Combined with the movement below, speed 7 at rotation 0 adds 7 to Y, so
                        // the number rises a net 1 pixel per frame.
                        particles[i].Position.Y -= 8;
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        break;
                    case particleSystemType.large_ring:
                        particles[i].Rotation += (float)(360 * rand.NextDouble());
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        break;
                    case particleSystemType.debris_explode:
                        particles[i].Rotation += (float)(360 * rand.NextDouble());
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        break;
                    case particleSystemType.impact_small:
                        if (particles[i].Speed > 0)
                        {
                            // At 0.001 per frame, 140 frames take only 0.14 off the speed. Decay
                            // stops once the speed is no longer positive.
                            particles[i].Speed -= .001f;
                        }
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        // The scale shrinks as the particle ages: with a lifetime of 140 it is 2
                        // at age 7, 1 at age 14 and 0.1 at the end. The clamp below caps the
                        // first frames, infinite at age 0.
                        particles[i].scale = 0.1f * (MaxLifetime / particles[i].Age);
                        break;
                    case particleSystemType.explosion_large:
                        if (particles[i].Speed > 0)
                        {
                            particles[i].Speed -= .01f;
                        }
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        // With a lifetime of 140, the scale is 10 at age 28 and 2 at age 140.
                        // Larger early values, infinite at age 0, are capped by the clamp below.
                        particles[i].scale = 2.0f * (MaxLifetime / particles[i].Age);
                        break;
                    case particleSystemType.bomb_small:
                        if (particles[i].Speed > 0)
                        {
                            particles[i].Speed -= .01f;
                        }
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        break;
                    case particleSystemType.boss_beam:
                        if (particles[i].Speed > 0)
                        {
                            particles[i].Speed -= .01f;
                        }
                        particles[i].color = new Color(particleR, particleG, particleB, particleTransparency);
                        break;
                }
                // Caps every scale at 10 before drawing.
                particles[i].scale = MathHelper.Clamp(particles[i].scale, 0, 10);
                // Rotation 0 moves straight down, since screen Y grows downward, and π/2 radians
                // moves right; the speed sets the step length.
                particles[i].Position.X += (float)(particles[i].Speed * Math.Sin(particles[i].Rotation));
                particles[i].Position.Y += (float)(particles[i].Speed * Math.Cos(particles[i].Rotation));
                particles[i].Position.X += gravity.X;
                particles[i].Position.Y += gravity.Y;
                // Read left to right: offset by 32,32, rotate about the origin, then move to the
                // particle's position.
                particles[i].transform = Matrix.CreateTranslation(new Vector3(new Vector2(32, 32), 0f)) *
                                            Matrix.CreateRotationZ(particles[i].Rotation) *
                                            Matrix.CreateTranslation(new Vector3(particles[i].Position, 0f));
                // Age increases after colour and scale are set, so those use the age from before
                // this frame.
                particles[i].Age++;

                if (particles[i].Age >= MaxLifetime)
                {
                    if (isFountain)
                    {
                        if (particles[i].Speed > 0)
                        {
                            // Only the position and age reset; the speed and heading carry over,
                            // so a fountain particle's speed keeps decaying across respawns.
                            particles[i].Position = Position;
                            particles[i].Age = 0;
                        }
                        else
                        {
                            // Stepping i back keeps the loop from skipping the particle that moves
                            // into this slot.
                            particles.RemoveAt(i);
                            i--;
                        }
                    }
                    else
                    {
                        // Same removal as above: i-- keeps the loop from skipping the next
                        // particle.
                        particles.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
        public void Draw(SpriteBatch sb, Texture2D tex)
        {
            // Integer division puts the origin at the texture's centre pixel, so each sprite is
            // centred on Position and rotates about it.
            Vector2 origin = new Vector2(tex.Width / 2, tex.Height / 2);

            for (int i = 0; i < particles.Count; i++)
            {
                // Rotation and scale come straight from the particle, so each sprite turns with
                // the same angle that steers it.
                sb.Draw(tex, particles[i].Position, null, particles[i].color,
                    particles[i].Rotation, origin, particles[i].scale, SpriteEffects.None, 0f);
            }
        }
    }
}
