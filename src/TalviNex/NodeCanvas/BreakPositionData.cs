/*
 * Copies the scene name and position out of a blackboard PositionData value into two separate
 * blackboard variables, then ends in the same call.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Break")]
	[Description("PositionData를 해체하여 정보를 얻습니다.")]
	public class BreakPositionData : ActionTask
	{
		public BBParameter<PositionData> PositionData;
		public BBParameter<string> SceneName;
		public BBParameter<UnityEngine.Vector3> Position;
		
		protected override void OnExecute()
		{
			UnityEngine.Vector3 position = this.PositionData.value.Position;
			SceneName.SetValue(this.PositionData.value.SceneName);
			Position.SetValue(position);
			// Reports success only after both outputs are written.
			EndAction(true);
		}
	}
}
