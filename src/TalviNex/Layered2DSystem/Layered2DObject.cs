/*
 * Gives 2.5D objects an integer Z that is read and written through their transform.
 */
using UnityEngine;

namespace TalviNex.Layered2DSystem
{
    // 2.5D 오브젝트 공용 스크립트
    public class Layered2DObject : MonoBehaviour, ILayered2D
    {
        public int ZPosition
        {
            // Truncates toward zero: z 2.9 reads 2, and z -1.5 reads -1.
            get => (int)transform.position.z;
            set
            {
                var position = transform.position;
                position.z = value;
                transform.position = position;
            }
        }
    }
}
