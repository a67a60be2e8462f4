using static TalviNex.ToolController;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
}
