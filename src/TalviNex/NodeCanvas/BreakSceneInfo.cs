/*
 * Action that copies a SceneInfo's gate list and name into blackboard parameters. It then ends
 * successfully at once.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Break")]
	[Description("SceneInfo를 해체하여 정보를 얻습니다.")]
	public class BreakSceneInfo : ActionTask
	{
		public BBParameter<SceneInfo> SceneInfoToBreak;
		public BBParameter<List<GateInfo>> Gates;
		public BBParameter<string> Name;
		
		protected override void OnExecute()
		{
			Gates.SetValue(SceneInfoToBreak.value.Gates);
			Name.SetValue(SceneInfoToBreak.value.Name);
			EndAction(true);
		}
	}
}
