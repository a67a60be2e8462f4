/*
 * Starts a fresh game or loads the most recent save, depending on the Type field, through loaders
 * fetched from the gameplay manager.
 */
using GameplayIngredients.Actions;
using TalviNex;
using TalviNex.Save.Utility;
using System;
using UnityEngine;

public class LoadGameAction : ActionBase
{
    public enum ActionType
    {
        StartNewGame,
        LoadLastSave
    }

    public ActionType Type;

    public override void Execute(GameObject instigator = null)
    {
        Coroutine coroutine;
        switch (Type)
        {
            case ActionType.StartNewGame:
                GameplayIngredients.Manager.Get<NewGameLoader>().StartNewGame(out coroutine, null);
                break;

            case ActionType.LoadLastSave:
                // Wraps the latest save file from SaveFileGetter as the loader's data source.
                GameplayIngredients.Manager.Get<SavedGameLoader>().LoadGame(out coroutine, new SavedDataSource(SaveFileGetter.GetLatestSaveFile()), null);
                break;
        }
    }
}
