#region

using static TalviNex.SaveMigration;

#endregion

namespace TalviNex.SaveMigrations
{
    /// <summary>
    /// Migration step that adds no new helpers of its own. All real work is delegated to the
    /// statically imported SaveMigration members and to the MigrationScript base, and this class
    /// only supplies the rename table and the order of calls.
    /// </summary>
    public class _4_14_2_0_ModifyGridBuildingPropIDs : MigrationScript
    {
        /// <summary>
        /// Fixed version string for this script, returned unchanged on every read. Editing it
        /// changes which version the script reports, not what the table renames.
        /// </summary>
        public override string Version => "4.14.2.0";


        /// <summary>
        /// Accumulates whether any ChangeItemInAllMails call during this run returned true. It is
        /// an instance field, so it would keep its value across runs of the same object if
        /// PreMigration did not reset it to false.
        /// </summary>
        bool _hasMailItemMigrated;

        /// <summary>
        /// Each tuple is (old ID, new ID), and the same array feeds both the per-pair mail loop and
        /// the single grid building call, so one edit here affects both targets. The field is
        /// readonly, which stops it from being reassigned but does not stop its elements from being
        /// changed. Being non-static, each instance builds its own copy. The groups follow visible
        /// patterns: a category segment such as GoodsETC, Walldeco, Wallshelf or Plant is inserted
        /// after the set prefix; rugs gain an _M or _L size part; appliance IDs drop Basic_;
        /// picture frames join their shape parts and turn Passepartout into Mat.
        /// </summary>
        readonly (string oldPropID, string newPropID)[] _PropIDChanges = new (string oldPropID, string newPropID)[]
        {
            ("StarryNight_Telescope_Purple", "StarryNight_GoodsETC_Telescope_Purple"),
            ("StarryNight_Telescope_Red", "StarryNight_GoodsETC_Telescope_Red"),
            ("StarryNight_Telescope_Yellow", "StarryNight_GoodsETC_Telescope_Yellow"),
            ("StarryNight_Telescope", "StarryNight_GoodsETC_Telescope"),
            ("Santorini_RattanBasket_Mint", "Santorini_GoodsETC_RattanBasket_Mint"),
            ("Santorini_RattanBasket_Purple", "Santorini_GoodsETC_RattanBasket_Purple"),
            ("Santorini_RattanBasket_Yellow", "Santorini_GoodsETC_RattanBasket_Yellow"),
            ("Santorini_RattanBasket", "Santorini_GoodsETC_RattanBasket"),
            ("GoldenPearl_Cage_Blue", "GoldenPearl_GoodsETC_Cage_Blue"),
            ("GoldenPearl_Cage_Pink", "GoldenPearl_GoodsETC_Cage_Pink"),
            ("GoldenPearl_Cage_Purple", "GoldenPearl_GoodsETC_Cage_Purple"),
            ("GoldenPearl_Cage", "GoldenPearl_GoodsETC_Cage"),
            ("LadyRed_JewelryBox_Blue", "LadyRed_GoodsETC_JewelryBox_Blue"),
            ("LadyRed_JewelryBox_Mint", "LadyRed_GoodsETC_JewelryBox_Mint"),
            ("LadyRed_JewelryBox_Yellow", "LadyRed_GoodsETC_JewelryBox_Yellow"),
            ("LadyRed_JewelryBox", "LadyRed_GoodsETC_JewelryBox"),
            ("PansyFanLetter_WritingTool_Mint", "PansyFanLetter_GoodsETC_WritingTool_Mint"),
            ("PansyFanLetter_WritingTool_Red", "PansyFanLetter_GoodsETC_WritingTool_Red"),
            ("PansyFanLetter_WritingTool_Yellow", "PansyFanLetter_GoodsETC_WritingTool_Yellow"),
            ("PansyFanLetter_WritingTool", "PansyFanLetter_GoodsETC_WritingTool"),
            ("GluttonsBreakfast_CandyJar", "GluttonsBreakfast_GoodsETC_CandyJar"),
            
            ("AnglersDream_Wheel", "AnglersDream_Walldeco_Wheel"),
            ("ChicBlack_WallLamp", "ChicBlack_Walldeco_WallLamp"),
            ("ChicBlack_WallLamp_Blue", "ChicBlack_Walldeco_WallLamp_Blue"),
            ("ChicBlack_WallLamp_Green", "ChicBlack_Walldeco_WallLamp_Green"),
            ("ChicBlack_WallLamp_Pink", "ChicBlack_Walldeco_WallLamp_Pink"),
            ("RoyalGreen_WallPlant_Blue", "RoyalGreen_Walldeco_WallPlant_Blue"),
            ("RoyalGreen_WallPlant_Purple", "RoyalGreen_Walldeco_WallPlant_Purple"),
            ("RoyalGreen_WallPlant_Red", "RoyalGreen_Walldeco_WallPlant_Red"),
            ("RoyalGreen_WallPlant", "RoyalGreen_Walldeco_WallPlant"),
            ("StarryNight_WallLamp_Purple", "StarryNight_Walldeco_WallLamp_Purple"),
            ("StarryNight_WallLamp_Red", "StarryNight_Walldeco_WallLamp_Red"),
            ("StarryNight_WallLamp_Yellow", "StarryNight_Walldeco_WallLamp_Yellow"),
            ("StarryNight_WallLamp", "StarryNight_Walldeco_WallLamp"),
            ("ThanksGiving_WallPlant_Mint", "ThanksGiving_Walldeco_WallPlant_Mint"),
            ("ThanksGiving_WallPlant_Purple", "ThanksGiving_Walldeco_WallPlant_Purple"),
            ("ThanksGiving_WallPlant_Yellow", "ThanksGiving_Walldeco_WallPlant_Yellow"),
            ("ThanksGiving_WallPlant", "ThanksGiving_Walldeco_WallPlant"),
            ("MarchenDream_DreamChater_Mint", "MarchenDream_Walldeco_DreamChater_Mint"),
            ("MarchenDream_DreamChater_Purple", "MarchenDream_Walldeco_DreamChater_Purple"),
            ("MarchenDream_DreamChater_Yellow", "MarchenDream_Walldeco_DreamChater_Yellow"),
            ("MarchenDream_DreamChater", "MarchenDream_Walldeco_DreamChater"),
            ("PansyFanLetter_PansyWreath_Mint", "PansyFanLetter_Walldeco_PansyWreath_Mint"),
            ("PansyFanLetter_PansyWreath_Red", "PansyFanLetter_Walldeco_PansyWreath_Red"),
            ("PansyFanLetter_PansyWreath_Yellow", "PansyFanLetter_Walldeco_PansyWreath_Yellow"),
            ("PansyFanLetter_PansyWreath", "PansyFanLetter_Walldeco_PansyWreath"),
            ("SimpleWalnut_WallShelf_Blue", "SimpleWalnut_Wallshelf_WallShelf_Blue"),
            ("SimpleWalnut_WallShelf_Red", "SimpleWalnut_Wallshelf_WallShelf_Red"),
            ("SimpleWalnut_WallShelf_Yellow", "SimpleWalnut_Wallshelf_WallShelf_Yellow"),
            ("SimpleWalnut_WallShelf", "SimpleWalnut_Wallshelf_WallShelf"),

            
("CozyQuilt_Rug_Black", "CozyQuilt_Rug_M_Black"),
("CozyQuilt_Rug_Blue", "CozyQuilt_Rug_M_Blue"),
("CozyQuilt_Rug_Green", "CozyQuilt_Rug_M_Green"),
("CozyQuilt_Rug", "CozyQuilt_Rug_M"),
("RoughStone_Rug_Blue", "RoughStone_Rug_M_Blue"),
("RoughStone_Rug_Mint", "RoughStone_Rug_M_Mint"),
("RoughStone_Rug_Red", "RoughStone_Rug_M_Red"),
("RoughStone_Rug", "RoughStone_Rug_M"),
("RoyalGreen_Rug_Blue", "RoyalGreen_Rug_L_Blue"),
("RoyalGreen_Rug_Purple", "RoyalGreen_Rug_L_Purple"),
("RoyalGreen_Rug_Red", "RoyalGreen_Rug_L_Red"),
("RoyalGreen_Rug", "RoyalGreen_Rug_L"),
("SimpleWalnut_Rug_Blue", "SimpleWalnut_Rug_M_Blue"),
("SimpleWalnut_Rug_Red", "SimpleWalnut_Rug_M_Red"),
("SimpleWalnut_Rug_Yellow", "SimpleWalnut_Rug_M_Yellow"),
("SimpleWalnut_Rug", "SimpleWalnut_Rug_M"),
("BrassAndBronze_Basic_Juicer_Lv1", "BrassAndBronze_Juicer_Lv1"),
("BrassAndBronze_Basic_Juicer_Lv2", "BrassAndBronze_Juicer_Lv2"),
("BrassAndBronze_Basic_Juicer_Lv3", "BrassAndBronze_Juicer_Lv3"),
("BrassAndBronze_Basic_Kneader_Lv1", "BrassAndBronze_Kneader_Lv1"),
("BrassAndBronze_Basic_Kneader_Lv2", "BrassAndBronze_Kneader_Lv2"),
("BrassAndBronze_Basic_Kneader_Lv3", "BrassAndBronze_Kneader_Lv3"),
("BrassAndBronze_Basic_Pot_Lv1", "BrassAndBronze_Pot_Lv1"),
("BrassAndBronze_Basic_Pot_Lv2", "BrassAndBronze_Pot_Lv2"),
("BrassAndBronze_Basic_Pot_Lv3", "BrassAndBronze_Pot_Lv3"),
("BrassAndBronze_Basic_Roaster_Lv1", "BrassAndBronze_Roaster_Lv1"),
("BrassAndBronze_Basic_Roaster_Lv2", "BrassAndBronze_Roaster_Lv2"),
("BrassAndBronze_Basic_Roaster_Lv3", "BrassAndBronze_Roaster_Lv3"),
("Guell_Basic_Juicer_Lv1", "Guell_Juicer_Lv1"),
("Guell_Basic_Juicer_Lv2", "Guell_Juicer_Lv2"),
("Guell_Basic_Juicer_Lv3", "Guell_Juicer_Lv3"),
("Guell_Basic_Kneader_Lv1", "Guell_Kneader_Lv1"),
("Guell_Basic_Kneader_Lv2", "Guell_Kneader_Lv2"),
("Guell_Basic_Kneader_Lv3", "Guell_Kneader_Lv3"),
("Guell_Basic_Roaster_Lv1", "Guell_Roaster_Lv1"),
("Guell_Basic_Roaster_Lv2", "Guell_Roaster_Lv2"),
("Guell_Basic_Roaster_Lv3", "Guell_Roaster_Lv3"),
("SpookyYellow_Basic_Juicer_Lv1", "SpookyYellow_Juicer_Lv1"),
("SpookyYellow_Basic_Juicer_Lv2", "SpookyYellow_Juicer_Lv2"),
("SpookyYellow_Basic_Juicer_Lv3", "SpookyYellow_Juicer_Lv3"),
("SpookyYellow_Basic_Kneader_Lv1", "SpookyYellow_Kneader_Lv1"),
("SpookyYellow_Basic_Kneader_Lv2", "SpookyYellow_Kneader_Lv2"),
("SpookyYellow_Basic_Kneader_Lv3", "SpookyYellow_Kneader_Lv3"),
("SpookyYellow_Basic_Pot_Lv1", "SpookyYellow_Pot_Lv1"),
("SpookyYellow_Basic_Pot_Lv2", "SpookyYellow_Pot_Lv2"),
("SpookyYellow_Basic_Pot_Lv3", "SpookyYellow_Pot_Lv3"),
("SpookyYellow_Basic_Roaster_Lv1", "SpookyYellow_Roaster_Lv1"),
("SpookyYellow_Basic_Roaster_Lv2", "SpookyYellow_Roaster_Lv2"),
("SpookyYellow_Basic_Roaster_Lv3", "SpookyYellow_Roaster_Lv3"),
("Gift_Toy_Doll_Arin", "Gift_Doll_ArinPeopleQuestProlgueReward"),
("Gift_ThornlessRosePiece", "Gift_Plant_ThornlessRosePiece"),
("Gift_SpecialRequest_BirdFlowerPot", "Gift_Plant_BirdFlowerPot"),
("Gift_Dishware_Bottle_Kyla", "Gift_Dishware_KylaBottle"),
("Basic_PictureFrame_Diagram_Wood_Square_S", "Basic_PictureFrame_Diagram_WoodSquareS"),
("Basic_PictureFrame_NightView_Passepartout_Square_M", "Basic_PictureFrame_NightView_MatSquareM"),
("Basic_PictureFrame_Diagram_Wood_Vertical", "Basic_PictureFrame_Diagram_WoodVertical"),
("Basic_PictureFrame_NightView_Wood_Horizontal", "Basic_PictureFrame_NightView_WoodHorizontal"),
("Basic_PictureFrame_NightView_Wood_Square_S", "Basic_PictureFrame_NightView_WoodSquareS"),
("Basic_PictureFrame_RoseVase_Passepartout_Square_M", "Basic_PictureFrame_RoseVase_MatSquareM"),
("Basic_PictureFrame_RoseVase_Wood_Horizontal", "Basic_PictureFrame_RoseVase_WoodHorizontal"),
("Basic_PictureFrame_SelfPortrait_Passepartout_Square_M", "Basic_PictureFrame_SelfPortrait_MatSquareM"),
("Basic_PictureFrame_RoseVase_Wood_Vertical", "Basic_PictureFrame_RoseVase_WoodVertical"),
("Basic_PictureFrame_SelfPortrait_Wood_Horizontal", "Basic_PictureFrame_SelfPortrait_WoodHorizontal"),
("Basic_PictureFrame_SelfPortrait_Wood_Square_S", "Basic_PictureFrame_SelfPortrait_WoodSquareS"),
("Basic_PlantPot_Cactus_Pink", "Basic_Plant_Cactus_PinkPot"),
("Basic_PictureFrame_Spring_Wood_Horizontal", "Basic_PictureFrame_Spring_WoodHorizontal"),
("Basic_PictureFrame_Spring_Wood_Square", "Basic_PictureFrame_Spring_WoodSquare"),
("Basic_PictureFrame_Spring_Wood_Vertical", "Basic_PictureFrame_Spring_WoodVertical"),
("Basic_PictureFrame_Diagram_Metal_Square_S", "Basic_PictureFrame_Diagram_MetalSquareS"),
("Basic_PictureFrame_Diagram_Wood_Square_M", "Basic_PictureFrame_Diagram_WoodSquareM"),
("Basic_PictureFrame_Diagram_Metal_Vertical", "Basic_PictureFrame_Diagram_MetalVertical"),
("Basic_PictureFrame_NightView_Metal_Horizontal", "Basic_PictureFrame_NightView_MetalHorizontal"),
("Basic_PictureFrame_NightView_Metal_Square_S", "Basic_PictureFrame_NightView_MetalSquareS"),
("Basic_PictureFrame_NightView_Wood_Square_M", "Basic_PictureFrame_NightView_WoodSquareM"),
("Basic_PictureFrame_RoseVase_Metal_Horizontal", "Basic_PictureFrame_RoseVase_MetalHorizontal"),
("Basic_PictureFrame_RoseVase_Wood_Square_M", "Basic_PictureFrame_RoseVase_WoodSquareM"),
("Basic_PictureFrame_RoseVase_Metal_Vertical", "Basic_PictureFrame_RoseVase_MetalVertical"),
("Basic_PictureFrame_SelfPortrait_Metal_Horizontal", "Basic_PictureFrame_SelfPortrait_MetalHorizontal"),
("Basic_PictureFrame_SelfPortrait_Metal_Square_S", "Basic_PictureFrame_SelfPortrait_MetalSquareS"),
("Basic_PictureFrame_SelfPortrait_Wood_Square_M", "Basic_PictureFrame_SelfPortrait_WoodSquareM"),
("Basic_PictureFrame_Spring_Metal_Horizontal", "Basic_PictureFrame_Spring_MetalHorizontal"),
("Basic_PictureFrame_Spring_Metal_Square", "Basic_PictureFrame_Spring_MetalSquare"),
("Basic_PictureFrame_Spring_Metal_Vertical", "Basic_PictureFrame_Spring_MetalVertical"),
("Basic_PictureFrame_Diagram_Passepartout_Square_S", "Basic_PictureFrame_Diagram_MatSquareS"),
("Basic_PictureFrame_Diagram_Metal_Square_M", "Basic_PictureFrame_Diagram_MetalSquareM"),
("Basic_PictureFrame_Diagram_Passepartout_Vertical", "Basic_PictureFrame_Diagram_MatVertical"),
("Basic_PictureFrame_NightView_Passepartout_Horizontal", "Basic_PictureFrame_NightView_MatHorizontal"),
("Basic_PictureFrame_NightView_Passepartout_Square_S", "Basic_PictureFrame_NightView_MatSquareS"),
("Basic_PictureFrame_NightView_Metal_Square_M", "Basic_PictureFrame_NightView_MetalSquareM"),
("Basic_PictureFrame_RoseVase_Passepartout_Horizontal", "Basic_PictureFrame_RoseVase_MatHorizontal"),
("Basic_PictureFrame_RoseVase_Metal_Square_M", "Basic_PictureFrame_RoseVase_MetalSquareM"),
("Basic_PictureFrame_RoseVase_Passepartout_Vertical", "Basic_PictureFrame_RoseVase_MatVertical"),
("Basic_PictureFrame_SelfPortrait_Passepartout_Horizontal", "Basic_PictureFrame_SelfPortrait_MatHorizontal"),
("Basic_PictureFrame_SelfPortrait_Passepartout_Square_S", "Basic_PictureFrame_SelfPortrait_MatSquareS"),
("Basic_PictureFrame_SelfPortrait_Metal_Square_M", "Basic_PictureFrame_SelfPortrait_MetalSquareM"),
("Basic_PictureFrame_Spring_Passepartout_Horizontal", "Basic_PictureFrame_Spring_MatHorizontal"),
("Basic_PictureFrame_Spring_Passepartout_Square", "Basic_PictureFrame_Spring_MatSquare"),
("Basic_PictureFrame_Spring_Passepartout_Vertical", "Basic_PictureFrame_Spring_MatVertical"),
("Basic_PictureFrame_Diagram_Passepartout_Square_M", "Basic_PictureFrame_Diagram_MatSquareM"),
("Basic_PlantPot_Cactus_Red", "Basic_Plant_Cactus_RedPot"),
("Basic_PlantPot_Cactus_Silver", "Basic_Plant_Cactus_SilverPot"),
("Basic_PlantPot_Cactus_White", "Basic_Plant_Cactus_WhitePot"),
("Basic_PlantPot_CornelianCherry_DarkBrown", "Basic_Plant_CornelianCherry_DarkBrownPot"),
("Basic_PlantPot_CornelianCherry_Pink", "Basic_Plant_CornelianCherry_PinkPot"),
("Basic_PlantPot_CornelianCherry_Red", "Basic_Plant_CornelianCherry_RedPot"),
("Basic_PlantPot_CornelianCherry_Silver", "Basic_Plant_CornelianCherry_SilverPot"),
("Basic_PlantPot_CornelianCherry_White", "Basic_Plant_CornelianCherry_WhitePot"),
("Basic_PlantPot_NeedleleafTree_DarkBrown", "Basic_Plant_NeedleleafTree_DarkBrownPot"),
("Basic_PlantPot_NeedleleafTree_Pink", "Basic_Plant_NeedleleafTree_PinkPot"),
("Basic_PlantPot_NeedleleafTree_Red", "Basic_Plant_NeedleleafTree_RedPot"),
("Basic_PlantPot_NeedleleafTree_Silver", "Basic_Plant_NeedleleafTree_SilverPot"),
("Basic_PlantPot_NeedleleafTree_White", "Basic_Plant_NeedleleafTree_WhitePot"),
("Basic_PlantPot_RedRose_DarkBrown", "Basic_Plant_RedRose_DarkBrownPot"),
("Basic_PlantPot_RedRose_Pink", "Basic_Plant_RedRose_PinkPot"),
("Basic_PlantPot_RedRose_Red", "Basic_Plant_RedRose_RedPot"),
("Basic_PlantPot_RedRose_Silver", "Basic_Plant_RedRose_SilverPot"),
("Basic_PlantPot_RedRose_White", "Basic_Plant_RedRose_WhitePot"),
("Basic_PlantPot_Rhodotypos_DarkBrown", "Basic_Plant_Rhodotypos_DarkBrownPot"),
("Basic_PlantPot_Rhodotypos_Pink", "Basic_Plant_Rhodotypos_PinkPot"),
("Basic_PlantPot_Rhodotypos_Red", "Basic_Plant_Rhodotypos_RedPot"),
("Basic_PlantPot_Rhodotypos_Silver", "Basic_Plant_Rhodotypos_SilverPot"),
("Basic_PlantPot_Rhodotypos_White", "Basic_Plant_Rhodotypos_WhitePot"),
("Basic_PlantPot_Selloum_DarkBrown", "Basic_Plant_Selloum_DarkBrownPot"),
("Basic_PlantPot_Selloum_Pink", "Basic_Plant_Selloum_PinkPot"),
("Basic_PlantPot_Selloum_Red", "Basic_Plant_Selloum_RedPot"),
("Basic_PlantPot_Selloum_Silver", "Basic_Plant_Selloum_SilverPot"),
("Basic_PlantPot_Selloum_White", "Basic_Plant_Selloum_WhitePot"),
("Basic_PlantPot_Succulent_DarkBrown", "Basic_Plant_Succulent_DarkBrownPot"),
("Basic_PlantPot_Succulent_Pink", "Basic_Plant_Succulent_PinkPot"),
("Basic_PlantPot_Succulent_Red", "Basic_Plant_Succulent_RedPot"),
("Basic_PlantPot_Succulent_Silver", "Basic_Plant_Succulent_SilverPot"),
("Basic_PlantPot_Succulent_White", "Basic_Plant_Succulent_WhitePot"),
("SimpleWalnut_PlantPot_Blue", "SimpleWalnut_Plant_Pot_Blue"),
("ThanksGiving_GoodsETC_Pumpkin_Mint", "ThanksGiving_Dishware_PumpkinBasket_Mint"),
("ThanksGiving_GoodsETC_Pumpkin_Purple", "ThanksGiving_Dishware_PumpkinBasket_Purple"),
("ThanksGiving_GoodsETC_Pumpkin_Yellow", "ThanksGiving_Dishware_PumpkinBasket_Yellow"),
("ThanksGiving_GoodsETC_Pumpkin", "ThanksGiving_Dishware_PumpkinBasket"),
("RoughStone_Dishware_Bottle_Blue", "RoughStone_Dishware_BottleSet_Blue"),
("RoughStone_Dishware_Bottle_Mint", "RoughStone_Dishware_BottleSet_Mint"),
("RoughStone_Dishware_Bottle_Red", "RoughStone_Dishware_BottleSet_Red"),
("RoughStone_Dishware_Bottle", "RoughStone_Dishware_BottleSet"),
("StarryNight_Rug_Purple", "StarryNight_Rug_L_Purple"),
("StarryNight_Rug_Red", "StarryNight_Rug_L_Red"),
("StarryNight_Rug_Yellow", "StarryNight_Rug_L_Yellow"),
("StarryNight_Rug", "StarryNight_Rug_L"),
("Basic_PlantPot_Cactus_DarkBrown", "Basic_Plant_Cactus_DarkBrownPot"),
("SimpleWalnut_PlantPot_Red", "SimpleWalnut_Plant_Pot_Red"),
("SimpleWalnut_PlantPot_Yellow", "SimpleWalnut_Plant_Pot_Yellow"),
("SimpleWalnut_PlantPot", "SimpleWalnut_Plant_Pot"),

("ChicBlack_LongDracaenaPot", "ChicBlack_Plant_LongDracaenaPot"),
("ChicBlack_LongDracaenaPot_Blue", "ChicBlack_Plant_LongDracaenaPot_Blue"),
("ChicBlack_LongDracaenaPot_Green", "ChicBlack_Plant_LongDracaenaPot_Green"),
("ChicBlack_LongDracaenaPot_Pink", "ChicBlack_Plant_LongDracaenaPot_Pink"),
("Santorini_WhiteflowerPot_Mint", "Santorini_Plant_WhiteflowerPot_Mint"),
("Santorini_WhiteflowerPot_Purple", "Santorini_Plant_WhiteflowerPot_Purple"),
("Santorini_WhiteflowerPot_Yellow", "Santorini_Plant_WhiteflowerPot_Yellow"),
("Santorini_WhiteflowerPot", "Santorini_Plant_WhiteflowerPot"),
("Sunflower_SunflowerPot_Blue", "Sunflower_Plant_Vase_Blue"),
("Sunflower_SunflowerPot_Purple", "Sunflower_Plant_Vase_Purple"),
("Sunflower_SunflowerPot_Red", "Sunflower_Plant_Vase_Red"),
("Sunflower_SunflowerPot", "Sunflower_Plant_Vase"),
("GoldenPearl_FigPot_Blue", "GoldenPearl_Plant_Pot_Blue"),
("GoldenPearl_FigPot_Pink", "GoldenPearl_Plant_Pot_Pink"),
("GoldenPearl_FigPot_Purple", "GoldenPearl_Plant_Pot_Purple"),
("GoldenPearl_FigPot", "GoldenPearl_Plant_Pot"),
("AnglersDream_RedFlowerPot", "AnglersDream_Plant_Pot"),
("LadyRed_RedFlowerPot_Blue", "LadyRed_Plant_Pot_Blue"),
("LadyRed_RedFlowerPot_Mint", "LadyRed_Plant_Pot_Mint"),
("LadyRed_RedFlowerPot_Yellow", "LadyRed_Plant_Pot_Yellow"),
("LadyRed_RedFlowerPot", "LadyRed_Plant_Pot"),
("PureWhite_LilyVase_Blue", "PureWhite_Plant_LilyVase_Blue"),
("PureWhite_LilyVase_Purple", "PureWhite_Plant_LilyVase_Purple"),
("PureWhite_LilyVase_Yellow", "PureWhite_Plant_LilyVase_Yellow"),
("PureWhite_LilyVase", "PureWhite_Plant_LilyVase"),
("MarchenDream_RainbowFlowerPot_Mint", "MarchenDream_Plant_RainbowFlowerPot_Mint"),
("MarchenDream_RainbowFlowerPot_Purple", "MarchenDream_Plant_RainbowFlowerPot_Purple"),
("MarchenDream_RainbowFlowerPot_Yellow", "MarchenDream_Plant_RainbowFlowerPot_Yellow"),
("MarchenDream_RainbowFlowerPot", "MarchenDream_Plant_RainbowFlowerPot"),
("GluttonsBreakfast_CherryTomatoesPot", "GluttonsBreakfast_Plant_CherryTomatoesPot"),
        };

        /// <summary>
        /// Receives the ES3 save settings and forwards them unchanged to the base before doing its
        /// own setup. The settings object is not otherwise used here, so any per-file behaviour
        /// comes from the base or the static helpers.
        /// </summary>
        protected override void PreMigration(ES3Settings settings)
        {
            // Runs the base setup first, so the mail initialisation below happens after whatever
            // the base prepares with these settings.
            base.PreMigration(settings);

            // Must run before OnMigrate, because ChangeItemInAllMails is called there for every
            // pair and works on the mail data prepared here.
            InitializeMigrationMailData();
            // Reset after mail initialisation so each migration run starts with no recorded mail
            // change. Without it, a true left from an earlier run of this instance would trigger a
            // save in PostMigration even if nothing changed this time.
            _hasMailItemMigrated = false;
        }

        /// <summary>
        /// Applies every rename pair to the mail items first, then applies the whole table to grid
        /// building props in one call. With an empty table, the loop does nothing, the flag stays
        /// false, and ReplaceGridBuildingPropIDs still receives the empty array.
        /// </summary>
        protected override void OnMigrate()
        {
            // Tuple deconstruction reads each pair in table order. Every pair is visited exactly
            // once, whether or not an earlier pair reported a change.
            foreach ((string oldPropID, string newPropID) in _PropIDChanges)
            {
                // The compound |= uses the non-short-circuit OR, so ChangeItemInAllMails is called
                // for every pair even after the flag is already true. Example over three pairs
                // returning false, true, false: false|false gives false, false|true gives true,
                // and true|false stays true, so the flag ends true.
                _hasMailItemMigrated |= ChangeItemInAllMails(oldPropID, newPropID);
            }

            // Receives the full table rather than one pair at a time. Because it runs after the
            // loop, the mail renames are already done when the grid props are rewritten. Its
            // result, if any, does not affect the mail flag.
            ReplaceGridBuildingPropIDs(_PropIDChanges);
        }

        /// <summary>
        /// Finishes the run by calling the base first and then deciding whether to persist the mail
        /// data, based only on the flag set during OnMigrate.
        /// </summary>
        protected override void PostMigration(ES3Settings settings)
        {
            // The base post step runs before the conditional mail save, so the base's own work
            // finishes first whether or not mail data is written afterwards.
            base.PostMigration(settings);

            // False when every ChangeItemInAllMails call returned false or the table was empty. In
            // that case no mail save is requested and only the base post step has run.
            if (_hasMailItemMigrated)
            {
                // Reached only when at least one mail rename reported a change this run. It is
                // called once, after all pairs have been applied, not once per changed pair.
                SaveMigrationMailDataAsDefault();
            }
        }
    }
}
