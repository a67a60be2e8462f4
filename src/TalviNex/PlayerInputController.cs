using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
}
