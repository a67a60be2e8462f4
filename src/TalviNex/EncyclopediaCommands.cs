/*
 * Console commands that unlock encyclopedia entries, unlock their level themes and push their task
 * scores up. Complete runs Unlock and then scores each task, while the bulk commands loop over
 * every entry.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace TalviNex
{
    public static class EncyclopediaCommands
    {
        [QFSW.QC.Command]
        private static void Unlock(string id, bool completely = true)
        {
	        if(!completely)
		        Encyclopedia.Unlock(id);
	        else
	        {
		        // 5칸 해금(최대 점수까지)
		        for (int i = 0; i < 5; i++)
			        Encyclopedia.UnlockOrCountUp(id);
	        }
	        
	        // Runs after either unlock path. An id with no data returns early and leaves themes
	        // untouched.
	        TryUnlockTheme(id);
        }
        
        [QFSW.QC.Command]
        private static void UnlockAll(bool completely = true)
        {
	        foreach (var pair in Encyclopedia.GetEnumerable())
	        {
		        // Recipes that are not default recipes are skipped, so only default recipes and
		        // non-recipe entries get unlocked.
		        if (pair.data.Info is RecipeInfo recipe && !recipe.DefaultRecipe) continue;

		        Unlock(pair.id, completely);	
	        }
        }
        
        [QFSW.QC.Command]
        private static void Complete(string id)
        {
	        Complete(id, true);
        }

        [QFSW.QC.Command]
        private static void CompleteAll()
        {
	        foreach (var pair in Encyclopedia.GetEnumerable())
		        Complete(pair.id, false);
	        
	        // CompleteAll passes refreshUI as false for each entry, so this single event covers
	        // the whole batch.
	        EventHandler.ExecuteEvent("Encyclopedia_DebugRefresh");
        }
        
        private static void Complete(string id, bool refreshUI)
        {
	        // This uses Unlock's default of completely = true, so the entry gets five count-ups
	        // before its tasks are scored.
	        Unlock(id);

	        var taskData = Encyclopedia.GetTaskData(id);

	        if(taskData != null)
	        {
		        foreach (var task in taskData.Tasks)
		        {
			        // The same 999 is added to every task, whatever its goal score.
			        task.AddScore(999);
		        }

		        if(refreshUI)
		        {
			        // 마스터 과제 조회와 도감 보상 지급 트리거
			        EventHandler.ExecuteEvent("Encyclopedia_DebugRefresh");
		        }
	        }		        
        }

        private static void TryUnlockTheme(string id)
        {
	        var data = Encyclopedia.GetData(id);

	        if (data == null)
		        return;
	        
	        CommandUtility.Theme.SetUnlock(data.Info.LevelThemeType, true);
        }
    }
}
