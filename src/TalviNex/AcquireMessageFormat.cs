/*
 * Three immutable message payloads for side notifications: plain acquisition, acquisition into
 * storage, and encyclopedia entries. Each carries an icon, text and a key-guide flag that defaults
 * to shown. The encyclopedia payload adds a superscript and a frame style. The presenter tells the
 * first two apart only by type, so the storage struct exists to turn on a store sign.
 */
using UnityEngine;

namespace TalviNex
{
	public struct AcquireMessageFormat : IAcquireMessageFormat
	{
		public Sprite Icon { get; }
		public string Text { get; }

		public bool ShowKeyGuideIcon { get; }
		public AcquireMessageFormat(Sprite icon, string text, bool showKeyGuideIcon = true)
		{
			Icon = icon;
			Text = text;
			ShowKeyGuideIcon = showKeyGuideIcon;
		}

		/// <summary>
		/// Always valid, so presenters never skip these payloads.
		/// </summary>
		public bool IsValid => true;
	}

	public struct AcquireStorageMessageFormat : IAcquireMessageFormat
	{
		public Sprite Icon { get; }
		public string Text { get; }

		public bool ShowKeyGuideIcon { get; }
		public AcquireStorageMessageFormat(Sprite icon, string text, bool showKeyGuideIcon = true)
		{
			Icon = icon;
			Text = text;
			ShowKeyGuideIcon = showKeyGuideIcon;
		}

		public bool IsValid => true;
	}

	public struct EncyclopediaMessageFormat : IAcquireMessageFormat
	{
		public Sprite       Icon               { get; }
		public string       Text               { get; }
		public bool         ShowKeyGuideIcon   { get; }
		public string       Superscript        { get; }
		public EncyclopediaSingleLineUI.FrameType FrameType { get; }

		public EncyclopediaMessageFormat(Sprite icon, string text, string superscript, EncyclopediaSingleLineUI.FrameType frameType, bool showKeyGuideIcon = true)
		{
			Icon             = icon;
			Text             = text;
			Superscript      = superscript;
			FrameType        = frameType;
			ShowKeyGuideIcon = showKeyGuideIcon;
		}
		public bool IsValid => true;
	}
}
