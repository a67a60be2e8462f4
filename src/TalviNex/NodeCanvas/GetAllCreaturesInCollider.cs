/*
 * Finds objects on the Entity layer whose colliders overlap the agent collider and whose
 * EntityKindIdentifier ID is in SearchCreatureIDs. It writes their GameObjects to SaveAs. The
 * overlap either ignores depth or goes through Layered2DPhysics at the agent's z. An unset or
 * empty ID list fails without searching.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Creature;
using TalviNex.Layered2DSystem;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex")]
    [Description("입력 받은 콜라이더 안에 존재하는 특정 크리쳐 오브젝트를 찾아 반환합니다.")]
    public class GetAllCreaturesInCollider : ActionTask<Collider2D> {
        public BBParameter<List<string>> SearchCreatureIDs;
        public BBParameter<bool> IgnoreZ;

        public BBParameter<List<GameObject>> SaveAs;
        protected override string info
        {
            get
            {
                string result;
                // Same empty-list test as OnExecute, so the node text warns about exactly the case
                // that fails.
                if (SearchCreatureIDs.isNoneOrNull || SearchCreatureIDs.value.Count < 1)
                {
                    result = "탐색할 크리쳐의 아이디 목록 데이터를 입력해주세요.";
                }
                else
                {
                    string text = string.Join(", ", SearchCreatureIDs.value);
                    if (IgnoreZ.value)
                    {
                        result = text + " ID를 가진 크리쳐를 z축과 관계 없이 모두 탐색하여 SaveAS로 반환합니다.";
                    }
                    else
                    {
                        result = text + " ID를 가진 크리쳐를 모두 탐색하여 SaveAS로 반환합니다.";
                    }
                }
                return result;
            }
        }

        protected override void OnExecute()
        {
            if (SearchCreatureIDs.isNoneOrNull || SearchCreatureIDs.value.Count < 1)
            {
                // SaveAs keeps its previous value on this failure.
                EndAction(false);
                return;
            }

            // Trigger colliders count as overlaps, and only the Entity layer is searched.
            var contact = new ContactFilter2D()
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = LayerMask.GetMask("Entity")
            };
            var colliders = new List<Collider2D>();
            if (IgnoreZ.value)
            {
                agent.OverlapCollider(contact, colliders);
            }
            else
            {
                // Passes the agent's own z as the layer depth. With IgnoreZ set, the plain
                // Physics2D overlap is used instead.
                Layered2DPhysics.OverlapLayered2DCollider(agent, agent.transform.position.z, contact, colliders);
            }

            // A collider without EntityKindIdentifier maps to an empty string, so it matches only
            // if the list holds an empty ID. Each matching collider adds its GameObject, so an
            // object with two matching colliders appears twice.
            SaveAs.value = colliders.Where(x => SearchCreatureIDs.value.Contains(x.GetComponent<EntityKindIdentifier>()?.ID ?? string.Empty)).Select(x => x.gameObject).ToList();
            EndAction(true);
        }
    }
}
