/*
 * Defines three action nodes for a DoTweenPathLocalMover agent: ChangeTweenTimeScale with a float,
 * Execute, and Stop. Each node makes its one call and ends immediately, with success when the call
 * returns or failure after logging an exception. None of them waits for the movement to finish, so
 * a graph that needs the path to complete must wait for it some other way.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/DoTweenPathLocalMover")]
	[ParadoxNotion.Design.NameAttribute("[GEF] ChangeTweenTimeScale($float) (DoTweenPathLocalMover)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] DoTweenPathLocalMover의 메서드 ChangeTweenTimeScale을(를) 호출합니다.\n(TalviNex.DoTweenPathLocalMover)")]
	public class GEF_TalviNex_DoTweenPathLocalMover_ChangeTweenTimeScale_float : global::NodeCanvas.Framework.ActionTask<global::TalviNex.DoTweenPathLocalMover>
	{
		/// <summary>
		/// The scale comes from the blackboard. The node applies no limits, so zero or a negative
		/// value is passed on as given.
		/// </summary>
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) scale", 0)]
		[UnityEngine.TooltipAttribute("'float' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::System.Single> Arg_scale;

		protected override string info
		{
			get
			{
				return base.agentInfo + " → ChangeTweenTimeScale(" + Arg_scale + ")";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The value is read once per execution. A later blackboard change has no effect
				// until the node runs again.
				global::System.Single scale = Arg_scale.value;
				agent.ChangeTweenTimeScale(scale);
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : ChangeTweenTimeScale($float)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

	/// <summary>
	/// This node starts the agent's path movement and reports success right away, not when the
	/// movement ends.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/DoTweenPathLocalMover")]
	[ParadoxNotion.Design.NameAttribute("[GEF] Execute() (DoTweenPathLocalMover)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] DoTweenPathLocalMover의 메서드 Execute을(를) 호출합니다.\n(TalviNex.DoTweenPathLocalMover)")]
	public class GEF_TalviNex_DoTweenPathLocalMover_Execute : global::NodeCanvas.Framework.ActionTask<global::TalviNex.DoTweenPathLocalMover>
	{
		protected override string info
		{
			get
			{
				return base.agentInfo + " → Execute()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// Execute returns before the tween completes, so EndAction(true) here means the
				// movement was started, not that it finished.
				agent.Execute();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : Execute()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

	/// <summary>
	/// This node calls Stop on the same agent type and ends the node in the same frame.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/DoTweenPathLocalMover")]
	[ParadoxNotion.Design.NameAttribute("[GEF] Stop() (DoTweenPathLocalMover)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] DoTweenPathLocalMover의 메서드 Stop을(를) 호출합니다.\n(TalviNex.DoTweenPathLocalMover)")]
	public class GEF_TalviNex_DoTweenPathLocalMover_Stop : global::NodeCanvas.Framework.ActionTask<global::TalviNex.DoTweenPathLocalMover>
	{
		protected override string info
		{
			get
			{
				return base.agentInfo + " → Stop()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// Stop runs whether or not Execute was called before. What stopping an idle mover
				// does is up to the agent.
				agent.Stop();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : Stop()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
