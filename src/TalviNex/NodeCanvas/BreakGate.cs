/*
 * Action that copies a GateInfo's position and connected scene name into two blackboard
 * parameters. It then ends successfully in the same frame.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Break")]
	[Description("Gate를 해체하여 정보를 얻습니다.")]
	public class BreakGate : ActionTask
	{
		public BBParameter<GateInfo> GateToBreak;
		public BBParameter<UnityEngine.Vector3> Position;
		public BBParameter<string> ConnectedSceneName;
		
		protected override void OnExecute()
		{
			Position.SetValue(GateToBreak.value.Position);
			ConnectedSceneName.SetValue(GateToBreak.value.ConnectedSceneName);
			EndAction(true);
		}
	}
}
