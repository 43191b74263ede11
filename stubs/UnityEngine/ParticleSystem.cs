// Stand-in for UnityEngine: a particle system run lazily on its own clock (the loop's Time.time times
// playbackSpeed, from the first Play or Emit, frozen while paused): while it plays it emits emissionRate
// particles a second (when enableEmission) for duration seconds (for ever when loop); each particle moves by
// its velocity (and gravity times gravityModifier) and dies after its lifetime. isPlaying holds until Stop,
// or until the duration is over when not loop. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float gravityModifier;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;

		bool playing, paused, ticking;
		double clockBase, emittedUntil, particlesAt;
		float clockStart;
		List<Particle> particles = new List<Particle>();

		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public float size;
			public float rotation;
			public Color32 color;
		}

		double Now { get { return clockBase + (ticking ? (Time.time - clockStart) * playbackSpeed : 0f); } }

		void SetClock(double value, bool tick)
		{
			clockBase = value;
			clockStart = Time.time;
			ticking = tick;
		}

		// Moves the particles to now, drops the dead, and adds what the rate emitted since the last look.
		void Advance()
		{
			double now = Now;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = Aged(particles[i], (float)(now - particlesAt));
				if (p.lifetime > 0f) particles[i] = p; else particles.RemoveAt(i);
			}
			particlesAt = now;
			if (!playing || paused || !enableEmission || emissionRate <= 0f) return;
			double end = loop ? now : System.Math.Min(now, startDelay + duration);
			for (double t = System.Math.Max(emittedUntil, startDelay) + 1.0 / emissionRate; t <= end; t += 1.0 / emissionRate)
			{
				Particle p = Aged(NewParticle(), (float)(now - t));
				if (particles.Count < maxParticles && p.lifetime > 0f) particles.Add(p);
				emittedUntil = t;
			}
		}

		Particle Aged(Particle p, float dt)
		{
			Vector3 g = Physics.gravity * gravityModifier;
			p.position += p.velocity * dt + g * (0.5f * dt * dt);
			p.velocity += g * dt;
			p.lifetime -= dt;
			return p;
		}

		Particle NewParticle()
		{
			Particle p = new Particle();
			p.position = transform.position;
			p.velocity = transform.forward * startSpeed;
			p.lifetime = p.startLifetime = startLifetime;
			p.size = startSize;
			p.color = startColor;
			return p;
		}

		public float time
		{
			get
			{
				double t = System.Math.Max(0.0, Now - startDelay);
				return (float)(loop && duration > 0f ? t % duration : System.Math.Min(t, duration));
			}
		}

		public bool isPlaying { get { return playing && !paused && (loop || Now < startDelay + duration); } }
		public bool isPaused { get { return playing && paused; } }
		public bool isStopped { get { return !isPlaying && !isPaused; } }
		public int particleCount { get { Advance(); return particles.Count; } }

		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				if (ps.isPlaying || ps.particleCount > 0) return true;
			return false;
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			if (!withChildren) return new ParticleSystem[] { this };
			List<ParticleSystem> list = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
			if (!list.Contains(this)) list.Insert(0, this);
			return list.ToArray();
		}

		// A stopped (or finished) system starts over; a paused one goes on.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				bool restart = !ps.isPlaying && !ps.paused;
				ps.SetClock(restart ? 0 : ps.Now, true);
				if (restart) ps.emittedUntil = ps.particlesAt = 0;
				ps.playing = true;
				ps.paused = false;
			}
		}

		// Emission stops; the particles alive live on.
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				ps.SetClock(ps.Now, ps.ticking || ps.paused);
				ps.playing = ps.paused = false;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				if (!ps.playing) continue;
				ps.SetClock(ps.Now, false);
				ps.paused = true;
			}
		}

		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.particles.Clear();
		}

		// Runs the system t seconds ahead (from the start when restart) and leaves it paused, as in Unity.
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (restart)
				{
					ps.particles.Clear();
					ps.emittedUntil = ps.particlesAt = 0;
				}
				else ps.Advance();
				ps.SetClock((restart ? 0 : ps.Now) + t, false);
				ps.playing = true;
				ps.paused = false;
				ps.Advance();
				ps.paused = true;
			}
		}

		public void Emit(int count)
		{
			Advance();
			if (!ticking && !paused) SetClock(Now, true);
			for (int i = 0; i < count && particles.Count < maxParticles; i++) particles.Add(NewParticle());
		}

		public int GetParticles(Particle[] array)
		{
			Advance();
			int n = System.Math.Min(array.Length, particles.Count);
			particles.CopyTo(0, array, 0, n);
			return n;
		}

		public void SetParticles(Particle[] array, int size)
		{
			Advance();
			if (!ticking && !paused) SetClock(Now, true);
			particles.Clear();
			for (int i = 0; i < size && i < array.Length; i++)
				if (array[i].lifetime > 0f) particles.Add(array[i]);
		}
	}
}
