using System.Numerics;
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
		public BBParameter<Vector3> Position;
		
		protected override void OnExecute()
		{
			// Converts Unity's Vector3 to System.Numerics.Vector3, which is the type the output
			// parameter uses.
			UnityEngine.Vector3 position = this.PositionData.value.Position;
			SceneName.SetValue(this.PositionData.value.SceneName);
			Position.SetValue(new Vector3(position.x, position.y, position.z));
			EndAction(true);
		}
	}
}
