// Stand-in for the Unity engine: Rigidbody, Animator, ParticleSystem, Renderer, Material, Shader,
// WWWForm and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public enum ForceMode { Force = 0 }

	public class Rigidbody : Component
	{
		[SerializeField]
		float m_Mass = 1f;
		Vector3 force, velocity;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { this.force += force; }

		// One physics step: forces added since the last step change the velocity, which moves the body.
		internal void Step(float dt)
		{
			// No gravity is added here, unlike Unity, whose rigidbodies fall under gravity by
			// default.
			velocity += force / m_Mass * dt;
			transform.position += velocity * dt;
			force = Vector3.zero;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		/// <summary>
		/// Any name is stored here; Unity warns and ignores a name its controller has no parameter
		/// for.
		/// </summary>
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
	}

	public sealed class ParticleSystem : Component
	{
		/// <summary>
		/// This stays true until Stop is called; in Unity a non-looping system stops playing once
		/// its particles have died.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() { Set(true); }
		public void Stop() { Set(false); }

		void Set(bool playing)
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
				system.isPlaying = playing;
		}
	}

	public class Renderer : Component
	{
		[SerializeField]
		Material[] m_Materials = new Material[0];
		readonly HashSet<Material> instances = new HashSet<Material>();

		// As in Unity, reading materials gives this renderer its own copies of shared materials (such as
		// a prefab's, shared by its clones); materials assigned through this setter become its own.
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
					if (m_Materials[i] != null && !instances.Contains(m_Materials[i]))
					{
						Material copy = new Material(m_Materials[i]);
						copy.name = m_Materials[i].name + " (Instance)";
						instances.Add(m_Materials[i] = copy);
					}
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				instances.UnionWith(m_Materials.Where(m => m != null));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		internal Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
		}

		public Shader shader { get; set; }
		public Color color { get; set; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		public static Shader Find(string name)
		{
			// Any name gives a shader here; Unity's Shader.Find returns null for a shader it
			// cannot find.
			if (!shaders.TryGetValue(name, out Shader shader))
				shaders[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		// The fields in order, as application/x-www-form-urlencoded.
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	internal sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
