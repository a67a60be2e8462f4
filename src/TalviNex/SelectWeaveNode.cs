/*
 * Action that asks the WeaveAroundMover agent to pick a node for the given path and stores the
 * success flag in _result. It ends successfully either way.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Pathfinding;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Movement")]
    public class SelectWeaveNode : ActionTask<WeaveAroundMover>
    {
        public BBParameter<Path> _path;
        public BBParameter<WeaveAroundNode> _selectedNode;
        public BBParameter<bool> _result;

        protected override void OnExecute()
        {
            _result.SetValue(agent.TrySelectNodeWithPath(_path.value, out WeaveAroundNode selectedNode));

            // A null selection leaves _selectedNode holding its previous value.
            if (selectedNode != null)
            {
                _selectedNode.SetValue(selectedNode);
            }

            EndAction(true);
        }
    }
}
