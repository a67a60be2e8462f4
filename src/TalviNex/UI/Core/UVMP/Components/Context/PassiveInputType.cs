using TriInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace TalviNex.UI.Core.UVMP.Components.Context
{
    /// <summary>
    /// Controller input modes a passive element reacts to. Unity stores enum fields by their
    /// integer value, so reordering or inserting members changes what existing inspector settings
    /// mean; add new members at the end. The Press, Hold and Release modes use the button's default
    /// binding, while the Update and Navigate modes need their own button or input pad setup, as
    /// their own comments state.
    /// </summary>
    public enum PassiveInputType
    {
        /// <summary>
        /// <para>버튼을 누를 때 동작합니다.</para>
        /// <para>버튼에 기본적으로 바인딩된 기능을 사용합니다.</para>
        /// </summary>
        [InspectorName("버튼을 누를 때")]
        PressButton,
        /// <summary>
        /// <para>버튼을 계속 누르고 있을 때 동작합니다.</para>
        /// <para>버튼에 기본적으로 바인딩된 기능을 사용합니다.</para>
        /// </summary>
        [InspectorName("버튼을 누르고 있을 때")]
        HoldButton,
        /// <summary>
        /// <para>버튼에서 뗄 때 동작합니다.</para>
        /// <para>버튼에 기본적으로 바인딩된 기능을 사용합니다.</para>
        /// </summary>
        [InspectorName("버튼을 뗄 때")]
        ReleaseButton,
        /// <summary>
        /// <para>버튼 입력 여부에 상관 없이 매 프레임 갱신합니다.</para>
        /// <para>버튼 바인딩을 따로 설정해줘야 합니다.</para>
        /// </summary>
        [InspectorName("[고급] 버튼 업데이트")]
        UpdateButton,
        /// <summary>
        /// <para>1차원 입력 값을 기준으로 입력 패드를 갱신합니다.</para>
        /// <para>스틱 방향 입력 등으로 사용할 수 있습니다.</para>
        /// <para>스틱의 각도 설정을 별도로 해줄 수 있습니다.</para>
        /// <para>입력 패드 설정을 별도로 해줘야 합니다.</para>
        /// </summary>
        [InspectorName("[고급] 1차원 입력 네비게이션")]
        NavigateSingleAxis,
        /// <summary>
        /// <para>2차원 입력 값을 기준으로 입력 패드를 갱신합니다.</para>
        /// <para>스틱 방향 입력 등으로 사용할 수 있습니다.</para>
        /// <para>스틱의 각도 설정을 별도로 해줄 수 있습니다.</para>
        /// <para>입력 패드 설정을 별도로 해줘야 합니다.</para>
        /// </summary>
        [InspectorName("[고급] 2차원 입력 네비게이션")]
        NavigateDoubleAxis,
        /// <summary>
        /// <para>1차원 입력 값을 기준으로 입력 패드를 갱신합니다.</para>
        /// <para>스틱 방향 입력 등으로 사용할 수 있습니다.</para>
        /// <para>입력 패드 설정을 별도로 해줘야 합니다.</para>
        /// </summary>
        [InspectorName("[고급] 1차원 입력 업데이트")]
        UpdateSingleAxis,
        /// <summary>
        /// <para>2차원 입력 값을 기준으로 입력 패드를 갱신합니다.</para>
        /// <para>스틱 방향 입력 등으로 사용할 수 있습니다.</para>
        /// <para>입력 패드 설정을 별도로 해줘야 합니다.</para>
        /// </summary>
        [InspectorName("[고급] 2차원 입력 업데이트")]
        UpdateDoubleAxis,
    }
}
