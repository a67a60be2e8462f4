// The jobs reachable from the start: `dotnet run --project player -- <job> [args]`. Each job's setup is a class beside this one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TalviNex.Player
{
    public static class Jobs
    {
        static readonly Dictionary<string, Func<string[], TextReader, TextWriter, int>> All = new Dictionary<string, Func<string[], TextReader, TextWriter, int>>
        {
            ["continue"] = ContinueJob.Run,
            ["collectibles"] = CollectiblesJob.Run,
            ["contenttables"] = ContentTablesJob.Run,
            ["friendship"] = FriendshipJob.Run,
            ["parade"] = ParadeJob.Run,
            ["credits"] = CreditsJob.Run,
            ["indicators"] = IndicatorsJob.Run,
            ["popup"] = PopupJob.Run,
            ["pricerules"] = PriceRulesJob.Run,
            ["prices"] = PricesJob.Run,
            ["screens"] = ScreensJob.Run,
            ["reform"] = ReformJob.Run,
            ["workbench"] = WorkbenchJob.Run,
            ["world"] = WorldJob.Run,
            ["catdata"] = CatDataJob.Run,
            ["props"] = PropsJob.Run,
            ["keybinding"] = KeyBindingJob.Run,
            ["targetsearch"] = TargetSearchJob.Run,
            ["itemnames"] = ItemNamesJob.Run,
            ["teardown"] = TeardownJob.Run,
            ["schedule"] = ScheduleJob.Run,
            ["movement"] = MovementJob.Run,
            ["noise"] = NoiseJob.Run,
            ["fatigue"] = FatigueJob.Run,
            ["pause"] = PauseJob.Run,
            ["presentation"] = PresentationJob.Run,
            ["graphvariables"] = GraphVariablesJob.Run,
            ["fishing"] = FishingJob.Run,
            ["gates"] = GatesJob.Run,
            ["actions"] = ActionsJob.Run,
            ["lights"] = LightsJob.Run,
            ["globalvariables"] = GlobalVariablesJob.Run,
            ["stamina"] = StaminaGaugeJob.Run,
            ["scene-events"] = SceneEventsJob.Run,
            ["gef-unity"] = GefTasksJob.Unity,
            ["gef-messages"] = GefTasksJob.Messages,
            ["gef-gameplay"] = GefTasksJob.Gameplay,
            ["items"] = ItemsJob.Run,
            ["deliverylists"] = DeliveryListsJob.Run,
            ["drops"] = DropsJob.Run,
            ["itemactions"] = ItemActionsJob.Run,
            ["pooling"] = PoolingJob.Run,
            ["itempools"] = ItemPoolsJob.Run,
            ["layers"] = LayersJob.Run,
            ["equip"] = EquipJob.Run,
            ["potions"] = PotionsJob.Run,
            ["buttonmashing"] = ButtonMashingJob.Run,
            ["title"] = (args, input, output) => { TitleScene.Start(); Program.Play(input, output); return 0; },
            ["coroutineevents"] = CoroutineEventsJob.Run,
            ["zonelighting"] = ZoneLightingJob.Run,
            ["zonetitle"] = ZoneTitleJob.Run,
            ["broomstick"] = BroomstickJob.Run,
            ["wishlist"] = WishListJob.Run,
            ["nightflowers"] = NightFlowersJob.Run,
            ["wallclimb"] = WallClimbJob.Run,
            ["adjustcounter"] = AdjustCounterJob.Run,
            ["selectors"] = SelectorsJob.Run,
            ["swim"] = SwimJob.Run,
            ["save"] = SaveJob.Run,
            ["teleport"] = TeleportJob.Run,
            ["screensettings"] = ScreenSettingsJob.Run,
            ["rebind"] = RebindJob.Run,
            ["staticvariables"] = StaticVariablesJob.Run,
            ["spritemask"] = SpriteMaskJob.Run,
            ["spawner"] = SpawnerJob.Run,
            ["title-saved"] = TitleJobs.Saved,
            ["title-expired"] = TitleJobs.Expired,
            ["mail"] = MailJob.Run,
            ["noticeboard"] = NoticeBoardJob.Run,
            ["escape"] = EscapeJob.Run,
            ["formatters"] = FormattersJob.Run,
            ["logs"] = LogsJob.Run,
            ["presents"] = PresentsJob.Run,
            ["questtables"] = QuestTablesJob.Run,
            ["statuseffects"] = StatusEffectsJob.Run,
            ["clock"] = ClockJob.Run,
            ["terrain"] = TerrainJob.Run,
            ["tools"] = ToolsJob.Run,
            ["cattoy"] = CatToyJob.Run,
            ["toolwheel"] = ToolWheelJob.Run,
        };

        public static IEnumerable<string> Names => All.Keys.OrderBy(k => k);

        public static int Run(string name, string[] args, TextReader input, TextWriter output)
        {
            if (!All.TryGetValue(name, out var job)) { output.WriteLine($"unknown job '{name}'; jobs: {string.Join(", ", Names)}"); return 2; }
            return job(args, input, output);
        }
    }
}
