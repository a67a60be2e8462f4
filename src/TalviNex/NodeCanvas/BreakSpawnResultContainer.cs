/*
 * Action that asks a SpawnResultsContainer for its spawned GameObjects and stores that list in a
 * blackboard parameter. It then ends successfully.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Break")]
	[Description("SpawnResultsContainer를 해체하여 정보를 얻습니다.")]
	public class BreakSpawnResultContainer : ActionTask
	{
		public BBParameter<SpawnResultsContainer> SpawnResultsContainer;
		public BBParameter<List<GameObject>> SpawnedObjects;
		
		protected override void OnExecute()
		{
			SpawnedObjects.value = this.SpawnResultsContainer.value.GetSpawnedGameObjects();
			EndAction(true);
		}
	}
}
