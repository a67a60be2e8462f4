/*
 * Action that drives an animation manually: it plays a state, then a coroutine writes a lerped
 * motion-time float into the Animator each frame over Duration seconds. WaitUntil chooses whether
 * the action ends right away or only when the lerp reaches EndValue. The playing flag, the elapsed
 * time and the running coroutine are kept as fields, so re-executing restarts cleanly.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Animation")]
	[Description("애니메이션을 deltaTime 만큼 실행합니다. StartValue의 기본값은 0, EndValue의 기본값은 1입니다." +
	             " 사용하는 Animation의 Speed는 0이어야 합니다.")]
	public class PlayAnimationByDeltaTime : ActionTask<Animator>
	{
		public BBParameter<string> MotionTimeParameterName;
		public BBParameter<string> AnimationName;
		public BBParameter<float> StartValue = 0;
		public BBParameter<float> EndValue = 1;
		public BBParameter<float> Duration = 1;
		public BBParameter<bool> UseLayerName;
		public BBParameter<bool> WaitUntil = false;
		
		[ShowIf("_useLayerName", 0)]
		public BBParameter<int> LayerIndex;
		[ShowIf("_useLayerName", 1)]
		public BBParameter<string> LayerName;
	
		/// <summary>
		/// _playing and _time are reset on every execute and read by the coroutine each frame.
		/// </summary>
		bool _playing;
		float _time;
		Coroutine _routine;

		private bool _useLayerName => UseLayerName.value;

		protected override string info
		{
			get { return string.Format("Play Animation {0} from {1} to {2}", AnimationName, StartValue, EndValue); }
		}

		protected override void OnExecute()
		{
			// The layer comes from its name or from its index, depending on UseLayerName.
			int layerIndex = _useLayerName ? agent.GetLayerIndex(LayerName.value) : LayerIndex.value;
			agent.Play(AnimationName.value,layerIndex);
			_playing = true;
			_time = 0;

			// Any coroutine left from an earlier run is stopped first, so two loops never write
			// the parameter at once.
			if (_routine != null)
			{
				StopCoroutine(_routine);
			}
			_routine = StartCoroutine(PlayAnimationByTime());

			// Without WaitUntil the action finishes immediately, while the coroutine keeps
			// animating on its own.
			if (!WaitUntil.value)
			{
				EndAction();
			}
		}

		IEnumerator PlayAnimationByTime()
		{
			while (_playing)
			{
				_time += UnityEngine.Time.deltaTime;
				
				// Lerp clamps its fraction, so once _time reaches Duration the value equals
				// EndValue exactly. For example, Start 0, End 1, Duration 2: at 0.5 s this writes
				// 0.25. A Duration of 0 gives an infinite fraction, which clamps to End on the
				// first frame.
				float motionTime = Mathf.Lerp(StartValue.value, EndValue.value, _time / Duration.value);
				agent.SetFloat(MotionTimeParameterName.value, motionTime);
				
				// Reaching EndValue stops the loop. In WaitUntil mode this is also where the
				// action completes.
				if (Mathf.Approximately(motionTime, EndValue.value))
				{
					_playing = false;

					if (WaitUntil.value)
					{
						EndAction();	
					}
					
					yield break;
				}

				if (_playing == false)
				{
					yield break;
				}

				yield return null;
			}

		}
	}
}
