/*
 * Drives a barrier-wall shader on child renderers. Inspector values are copied into private caches
 * through the base class's change check, and the caches are written into each renderer's property
 * block whenever the controller is dirty. A randomized timer also marks the controller dirty once
 * per refresh interval so that each renderer's world Y is sent again. A 2D collision with a body
 * tagged Player records the contact point, the normal and the shader time for the shader's contact
 * effect. EmitParticleEffect bakes the non-trigger child colliders into one mesh and bursts the
 * disappear particle system from its triangles.
 */
using System.Linq;
using TalviNex.EntityEnvironmentVFX.ShaderController;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.EntityEnvironmentVFX
{
	[ExecuteAlways]
	public class EnvironmentVFXController_WitchBarrier : EEVFXShaderController
	{
		[SerializeField] private Sprite _customEffectSprite;
		
		[field: SerializeField, ColorUsage(true)]
		public Color Color { get; set; } = Color.white;

		[field: SerializeField, ColorUsage(true)]
		public Color SubColor { get; set; } = Color.white;

		[field: SerializeField, Range(0, 1)]
		public float Height { get; set; } = 1;

		[field: SerializeField, Min(0)]
		public float BeamWidth { get; set; } = 2.5f;

		[field: SerializeField]
		public float ContactEffectDuration { get; set; } = 0.5f;

		[SerializeField, Min(1.0f / 16.0f)]
		private float _placeInterval = 1f;

		[SerializeField] private float _horizontalBoneDistance = 1.5f;

		[SerializeField] private float _verticalBoneDistance = 1.25f;

		[SerializeField] private Vector3 _placedEffectLocalScale = new Vector3(2f, 3f, 1f);

		/// <summary>
		/// _refreshTime accumulates deltaTime. When it reaches this interval of 1 second, it resets
		/// and forces a reapply.
		/// </summary>
		private float _refreshInterval = 1f;
		private float _refreshTime;
		private float _lastPositionY;
		private Vector4 _contactInfo;
		/// <summary>
		/// A time of -100 places the last contact far in the past, so no contact effect shows
		/// before the first hit.
		/// </summary>
		private float _contactTime = -100f;
		/// <summary>
		/// These are the last values pushed to the shader. OnValidatePropertiesChanged compares the
		/// public properties against them and sets the dirty flag only when they differ.
		/// </summary>
		private Color _color;
		private Color _subColor;
		private float _height;
		private float _beamWidth;
		private float _contactEffectDuration;

		[SerializeField] private ParticleSystem _disappearParticleEffect;

		[SerializeField] private Tilemap _effectPlacingTilemap;

		private Mesh _particleMesh;
		
		protected override bool HasCompatibleMaterial(Material material)
		{
			return material && material.shader.name.Contains("WitchBarrierWall");
		}

		private void OnEnable()
		{
			// A random start phase keeps barriers that are enabled together from all refreshing on
			// the same frame.
			_refreshTime = Random.value * _refreshInterval;
		}

		public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
		{
			var self = targetRenderer.transform;

			// World Y is read from the renderer here. No field change check sees a moved renderer,
			// which is why the periodic refresh is needed.
			properties.SetFloat("_WorldPositionY", self.position.y);
			properties.SetColor("_Color", _color);
			properties.SetColor("_SubColor", _subColor);
			properties.SetFloat("_Height", _height);
			properties.SetFloat("_BeamWidth", _beamWidth);

			properties.SetFloat("_ContactDuration", _contactEffectDuration);
			// With at least two children, _Width is the distance between the first two. For
			// example, children at x=0 and x=4 give a width of 4. With fewer children, _Width
			// keeps whatever value the block read from the renderer already held.
			if (self.childCount >= 2)
			{
				var width = (self.GetChild(1).position - self.GetChild(0).position).magnitude;
				properties.SetFloat("_Width", width);
			}

			// The point goes in xy and the normal in zw.
			properties.SetVector("_ContactInfo", _contactInfo);
			properties.SetFloat("_ContactTime", _contactTime);
		}

		protected override void OnValidatePropertiesChanged()
		{
			ValidatePropertyChanged(ref _color, Color);
			ValidatePropertyChanged(ref _subColor, SubColor);
			ValidatePropertyChanged(ref _height, Height);
			ValidatePropertyChanged(ref _beamWidth, BeamWidth);
			ValidatePropertyChanged(ref _contactEffectDuration, ContactEffectDuration);

			// The refresh tick runs on every call, after the change checks.
			_refreshTime += UnityEngine.Time.deltaTime;

			if (_refreshTime >= _refreshInterval)
			{
				_refreshTime = 0f;
				_isDirty = true;
			}
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			var otherBody = collision.rigidbody;

			// A collider without a rigidbody, or with a differently tagged one, produces no
			// effect.
			if (!otherBody || !otherBody.CompareTag("Player"))
			{
				return;
			}

			// Only the first contact point is used, even when the collision reports several.
			var contact = collision.GetContact(0);
			var point = contact.point;
			var direction = contact.normal;

			EmitContactEffect(point, direction);
		}

		public void EmitContactEffect(Vector2 point, Vector2 normal)
		{
			_contactInfo = new Vector4(point.x, point.y,
				normal.x, normal.y);

			// _Time.y is Unity's shader time in seconds, so the shader can age the effect against
			// the current _Time.
			_contactTime = Shader.GetGlobalVector("_Time").y;
			_isDirty = true;
		}

		public void EmitParticleEffect()
		{
			if (!_disappearParticleEffect)
			{
				return;
			}

			// The mesh is rebuilt on every emission, so it follows the current collider shapes.
			RebakeParticleMesh();

			var particleShape = _disappearParticleEffect.shape;

			// The shape type is saved so it can be restored after the burst. The mesh, mesh shape
			// type and position stay as they are set below.
			var originalShapeType = particleShape.shapeType;

			particleShape.shapeType = ParticleSystemShapeType.Mesh;
			particleShape.meshShapeType = ParticleSystemMeshShapeType.Triangle;
			particleShape.mesh = _particleMesh;
			particleShape.position = Vector3.up * 0.5f;
			// The burst emits the system's maxParticles in a single call.
			_disappearParticleEffect.Emit(_disappearParticleEffect.main.maxParticles);

			particleShape.shapeType = originalShapeType;

			// In edit mode the baked mesh is freed at once. In play mode it lives until the next
			// rebake or OnDestroy.
			if (!Application.isPlaying)
			{
				particleShape.mesh = null;
				DestroyImmediate(_particleMesh);
			}
		}
		
		private void RebakeParticleMesh()
		{
			if (!_disappearParticleEffect)
			{
				return;
			}

			// The previous baked mesh is released before a new one replaces it.
			if (_particleMesh)
			{
				if (Application.isPlaying)
				{
					Destroy(_particleMesh);
				}
				else
				{
					DestroyImmediate(_particleMesh);
				}
			}

			_particleMesh = new Mesh();

			// Only solid colliders, including inactive-state children found by this call,
			// contribute to the mesh. Trigger colliders are skipped.
			var colliders = GetComponentsInChildren<Collider2D>()
				.Where(collider => !collider.isTrigger)
				.ToArray();

			var instances = new CombineInstance[colliders.Length];
			
			var worldToLocalMatrix = _disappearParticleEffect.transform.worldToLocalMatrix;
			for (int i = 0; i < colliders.Length; i++)
			{
				var collider = colliders[i];

				var mesh = collider.CreateMesh(true, true);

				instances[i].mesh = mesh;
				// Each collider mesh is paired with a matrix that maps collider-local space into
				// the particle system's local space.
				instances[i].transform = worldToLocalMatrix * collider.transform.localToWorldMatrix;
			}

			_particleMesh.CombineMeshes(instances);

			Debug.DrawRay(_particleMesh.vertices[0], Vector3.up * 20f, Color.green, 10f);
			Debug.DrawRay(_particleMesh.vertices[0], Vector3.right * 20f, Color.red, 10f);

			// The per-collider meshes are temporary and are freed once they have been combined.
			foreach (var instance in instances)
			{
				if (Application.isPlaying)
				{
					Destroy(instance.mesh);
				}
				else
				{
					DestroyImmediate(instance.mesh);
				}
			}
		}

		protected override void OnDestroy()
		{
			if (_particleMesh)
			{
				if (Application.isPlaying)
				{
					Destroy(_particleMesh);
				}
				else
				{
					DestroyImmediate(_particleMesh);
				}
			}
			
			base.OnDestroy();
		}
	}
}
