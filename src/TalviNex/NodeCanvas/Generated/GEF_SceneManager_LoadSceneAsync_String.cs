/*
 * Exposes four SceneManager scene load and unload calls as NodeCanvas action tasks. When a task
 * runs, it reads its arguments from blackboard parameters and calls the static SceneManager method
 * once. It then stores the returned AsyncOperation in ReturnTarget and ends straight away with
 * success. The task does not wait for the load or unload to finish, so a graph that needs the
 * scene ready must check the stored AsyncOperation itself. Any exception is logged together with
 * the agent's name and ends the task with failure. These tasks are untyped, so the agent may be
 * null.
 */
using System;

using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// [자동 생성됨] SceneManager의 메서드 LoadSceneAsync을(를) 호출합니다.
    /// (UnityEngine.SceneManagement.SceneManager)
    /// </summary>
    [Name("[GEF] LoadSceneAsync($string) (SceneManager)", 0)]
    [Category("✫ TalviNex/UnityEngine/SceneManagement/SceneManager")]
    [Description("[자동 생성됨] SceneManager의 메서드 LoadSceneAsync을(를) 호출합니다.\n(UnityEngine.SceneManagement.SceneManager)")]
    public class GEF_UnityEngine_SceneManagement_SceneManager_LoadSceneAsync_string : ActionTask
    {
        /// <summary>
        /// The scene name is read from the blackboard only when the task executes, so the value it
        /// holds at that moment is the one passed to LoadSceneAsync.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) sceneName", 0)]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_sceneName;

        /// <summary>
        /// The task finishes in the same call that starts the load, so this stored handle is the
        /// only way later nodes can follow its progress or completion.
        /// </summary>
        [Name("(▲) 반환 값", 0)]
        [Tooltip("('AsyncOperation' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.AsyncOperation> ReturnTarget;

        protected override string info
        {
            // Builds the node's summary text from the parameters' string forms, for example
            // "SceneManager.LoadSceneAsync(sceneName) → ReturnTarget".
            get { return $"SceneManager.LoadSceneAsync({Arg_sceneName}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            // The task always ends inside this method, either with success or with failure, so it
            // never stays in the running state.
            try
            {
                var arg1 = Arg_sceneName.value;

                var result = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(arg1);
                // The result is written before EndAction so that the blackboard already holds it
                // when the graph moves on.
                ReturnTarget.value = result;

                // Success here means the operation was started, not that the scene has finished
                // loading.
                EndAction(true);
            }
            catch (Exception ex)
            {
                // This task has no agent type, so agent can be null; the fallback text keeps the
                // log call from throwing inside the catch block.
                Debug.LogError($"[GEF : LoadSceneAsync($string)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                // Reporting failure lets the graph branch on an exception instead of stopping.
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] SceneManager의 메서드 LoadSceneAsync을(를) 호출합니다.
    /// (UnityEngine.SceneManagement.SceneManager)
    /// </summary>
    [Name("[GEF] LoadSceneAsync($string, $LoadSceneMode) (SceneManager)", 0)]
    [Category("✫ TalviNex/UnityEngine/SceneManagement/SceneManager")]
    [Description("[자동 생성됨] SceneManager의 메서드 LoadSceneAsync을(를) 호출합니다.\n(UnityEngine.SceneManagement.SceneManager)")]
    public class GEF_UnityEngine_SceneManagement_SceneManager_LoadSceneAsync_string_LoadSceneMode : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) sceneName", 0)]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_sceneName;

        /// <summary>
        /// This overload adds the load mode, which is passed through unchanged from the blackboard.
        /// </summary>
        [Name("(▼) mode", 0)]
        [Tooltip("'global::UnityEngine.SceneManagement.LoadSceneMode' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.SceneManagement.LoadSceneMode> Arg_mode;

        [Name("(▲) 반환 값", 0)]
        [Tooltip("('AsyncOperation' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.AsyncOperation> ReturnTarget;

        protected override string info
        {
            get { return $"SceneManager.LoadSceneAsync({Arg_sceneName}, {Arg_mode}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_sceneName.value;
                var arg2 = Arg_mode.value;

                // Both arguments are read first and passed in order, name then mode, to the
                // two-argument overload.
                var result = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(arg1, arg2);
                ReturnTarget.value = result;

                // As with the single-argument task, success is reported as soon as the call
                // returns, before the scene has loaded.
                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : LoadSceneAsync($string, $LoadSceneMode)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] SceneManager의 메서드 UnloadSceneAsync을(를) 호출합니다.
    /// (UnityEngine.SceneManagement.SceneManager)
    /// </summary>
    [Name("[GEF] UnloadSceneAsync($string) (SceneManager)", 0)]
    [Category("✫ TalviNex/UnityEngine/SceneManagement/SceneManager")]
    [Description("[자동 생성됨] SceneManager의 메서드 UnloadSceneAsync을(를) 호출합니다.\n(UnityEngine.SceneManagement.SceneManager)")]
    public class GEF_UnityEngine_SceneManagement_SceneManager_UnloadSceneAsync_string : ActionTask
    {
        /// <summary>
        /// Names the scene to unload; it is read at execution time, like the load tasks' scene
        /// name.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) sceneName", 0)]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_sceneName;

        /// <summary>
        /// Holds the unload operation's handle so later nodes can wait on it; the task itself does
        /// not wait.
        /// </summary>
        [Name("(▲) 반환 값", 0)]
        [Tooltip("('AsyncOperation' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.AsyncOperation> ReturnTarget;

        protected override string info
        {
            get { return $"SceneManager.UnloadSceneAsync({Arg_sceneName}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_sceneName.value;

                // An exception thrown by this call goes to the catch block, which turns it into a
                // logged task failure.
                var result = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(arg1);
                ReturnTarget.value = result;

                // A returned value that is null still counts as success here, because the result
                // is stored without any check.
                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : UnloadSceneAsync($string)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] SceneManager의 메서드 UnloadSceneAsync을(를) 호출합니다.
    /// (UnityEngine.SceneManagement.SceneManager)
    /// </summary>
    [Name("[GEF] UnloadSceneAsync($string, $UnloadSceneOptions) (SceneManager)", 0)]
    [Category("✫ TalviNex/UnityEngine/SceneManagement/SceneManager")]
    [Description("[자동 생성됨] SceneManager의 메서드 UnloadSceneAsync을(를) 호출합니다.\n(UnityEngine.SceneManagement.SceneManager)")]
    public class GEF_UnityEngine_SceneManagement_SceneManager_UnloadSceneAsync_string_UnloadSceneOptions : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) sceneName", 0)]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_sceneName;

        /// <summary>
        /// The unload options are forwarded as given; no default is applied in this task.
        /// </summary>
        [Name("(▼) options", 0)]
        [Tooltip("'global::UnityEngine.SceneManagement.UnloadSceneOptions' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.SceneManagement.UnloadSceneOptions> Arg_options;

        [Name("(▲) 반환 값", 0)]
        [Tooltip("('AsyncOperation' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.AsyncOperation> ReturnTarget;

        protected override string info
        {
            get { return $"SceneManager.UnloadSceneAsync({Arg_sceneName}, {Arg_options}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_sceneName.value;
                var arg2 = Arg_options.value;

                // Name and options are passed in declaration order to the two-argument
                // UnloadSceneAsync overload.
                var result = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(arg1, arg2);
                ReturnTarget.value = result;

                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : UnloadSceneAsync($string, $UnloadSceneOptions)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                // Ends with failure after logging, which matches the error path of the other three
                // tasks.
                EndAction(false);
            }
        }
    }

}
