/*
 * Shows one sprite from a list on the bound Image, chosen by Index. Changing Index or replacing
 * the list re-applies the sprite, and the Image is hidden when the index is out of range or the
 * chosen sprite is missing. A non-empty predefined IndexedSpritesAsset replaces the list in Awake
 * and in the editor preview button.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Core.DataAsset;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
	public class IndexedImageUIViewModel : UIViewModel<Image>
	{
		[SerializeField, Label("사전 지정 에셋")]
		private IndexedSpritesAsset _predefinedSprites;

		[SerializeField]
		private List<Sprite> _sprites = new();

		[SerializeField]
		private int _index;

		/// <summary>
		/// Negative indices, a null or empty list and indices past the end all count as invalid,
		/// and any of them shows no sprite.
		/// </summary>
		public bool IsValid => _index >= 0 && _sprites != null && _sprites.Count > 0 && _index < _sprites.Count;

		public Sprite CurrentSprite => IsValid ? _sprites[_index] : null;

		public int Index
		{
			get => _index;
			set
			{
				_index = value;
				UpdateSprite();
			}
		}

		public List<Sprite> Sprites
		{
			get => _sprites;
			set
			{
				// Copying into a new list first means passing _sprites itself does not leave it
				// empty after Clear.
				var items = new List<Sprite>(value);
				_sprites.Clear();
				_sprites.AddRange(items);
				UpdateSprite();
			}
		}

		[Button("에디터에서 미리보기", EButtonEnableMode.Always)]
		private void Editor_ShowPreviewSpriteImage()
		{
			if (!_view)
			{
				return;
			}

			if (!Application.isPlaying && _predefinedSprites && _predefinedSprites.Length > 0)
			{
				_sprites.Clear();
				_sprites.AddRange(_predefinedSprites);
			}

			UpdateSprite();
		}

		protected override void BindViews() { }
		protected override void UnbindViews() { }

		protected override void Awake()
		{
			base.Awake();
			
			if (_predefinedSprites && _predefinedSprites.Length > 0)
			{
				_sprites.Clear();
				_sprites.AddRange(_predefinedSprites);
			}
		}

		private void UpdateSprite()
		{
			if (!IsValid)
			{
				_view.sprite = null;
			}

			else
			{
				_view.sprite = Sprites[Index];
			}

			_view.enabled = _view.sprite;
		}

		public void SetSprites(IEnumerable<Sprite> sprites)
		{
			// Copied first for the same reason as the Sprites setter.
			var items = new List<Sprite>(sprites);
			_sprites.Clear();
			_sprites.AddRange(items);
			UpdateSprite();
		}
	}
}
