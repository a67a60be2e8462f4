using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.ShaderController
{
    /// <summary>
    /// The caller passes in both the renderer and the block, so implementations add values to that
    /// block rather than creating their own.
    /// </summary>
    public interface IEEVFXShaderOverrider
    {
        /// <summary>
        /// 셰이더 파라미터를 덮어씌우기 전 추가로 적용할 요소들에 대한 인터페이스입니다.
        /// MPB는 인스턴싱을 방해하니 무분별하게 사용하지 마십시오. 어쩔 수 없는 경우 사용하세요.
        /// </summary>
        public void ApplyMaterialProperties(
            Renderer targetRenderer,
            MaterialPropertyBlock properties);
    }
}
