using TalviNex.Tool.ToolController;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
}
