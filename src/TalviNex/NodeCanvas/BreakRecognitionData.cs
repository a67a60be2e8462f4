/*
 * Action that unpacks a RecognitionData into five separate blackboard parameters. This lets later
 * graph nodes read creature id, exposure, recognition value and type, and position individually.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Break")]
	[Description("인지 데이터를 해체하여 정보를 얻습니다.")]
	public class BreakRecognitionData : ActionTask
	{
		public BBParameter<RecognitionData> DataToBreak;
		public BBParameter<string> CreatureID;
		public BBParameter<float> Exposure;
		public BBParameter<float> RecognitionValue;
		public BBParameter<RecognitionType> RecognitionType;
		public BBParameter<Vector2> Position;

		protected override string info
		{
			get
			{
				// The editor label shows the source in bold and lists each target field on its own
				// line in small text.
				return $"<b>Break {this.DataToBreak}(RecognitionData) </b>{System.Environment.NewLine}" +
				       $"<size=9>CreatureID into {this.CreatureID}{System.Environment.NewLine}" +
				       $"Exposure into {this.Exposure}{System.Environment.NewLine}" +
				       $"RecognitionValue into {this.RecognitionValue}{System.Environment.NewLine}" +
				       $"RecognitionType into {this.RecognitionType}{System.Environment.NewLine}" +
				       $"Position into {this.Position}</size>";
			}
		}

		protected override void OnExecute()
		{
			CreatureID.value = DataToBreak.value.CreatureID;
			Exposure.value = DataToBreak.value.Exposure;
			RecognitionValue.value = DataToBreak.value.RecognitionValue;
			RecognitionType.value = DataToBreak.value.RecognitionType;
			Position.value = DataToBreak.value.Position;
			
			// All five fields are written before the action ends, so the next node sees a complete
			// set.
			EndAction(true);
		}
	}
}
