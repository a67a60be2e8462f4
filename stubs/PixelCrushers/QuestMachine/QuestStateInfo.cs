// Stand-in for PixelCrushers.QuestMachine.QuestStateInfo (Quest Machine): the actions and categorized content of one state.
using System;
using System.Collections.Generic;

namespace PixelCrushers.QuestMachine
{
    [Serializable]
    public class QuestStateInfo
    {
        [Serializable]
        public class CategorizedContent
        {
            public QuestContentCategory category;
            public List<QuestContent> contentList = new List<QuestContent>();
        }

        public List<QuestAction> actionList = new List<QuestAction>();
        public List<CategorizedContent> categorizedContentList = new List<CategorizedContent>();

        public List<QuestContent> GetContentList(QuestContentCategory category)
        {
            var c = categorizedContentList.Find(x => x.category == category);
            if (c == null) categorizedContentList.Add(c = new CategorizedContent { category = category });
            return c.contentList;
        }

        public void ExecuteActions()
        {
            foreach (var action in actionList.ToArray()) action?.Execute();
        }

        public void SetRuntimeReferences(Quest quest, QuestNode node)
        {
            foreach (var a in actionList) a?.SetRuntimeReferences(quest, node);
            foreach (var c in categorizedContentList) foreach (var content in c.contentList) content?.SetRuntimeReferences(quest, node);
        }

        public QuestStateInfo Clone()
        {
            var copy = new QuestStateInfo();
            foreach (var a in actionList) copy.actionList.Add(a != null ? (QuestAction)a.CloneSubasset() : null);
            foreach (var c in categorizedContentList)
            {
                var cc = new CategorizedContent { category = c.category };
                foreach (var content in c.contentList) cc.contentList.Add(content != null ? (QuestContent)content.CloneSubasset() : null);
                copy.categorizedContentList.Add(cc);
            }
            return copy;
        }

        internal static List<QuestStateInfo> CreateList(int count)
        {
            var list = new List<QuestStateInfo>();
            for (int i = 0; i < count; i++) list.Add(new QuestStateInfo());
            return list;
        }
    }
}
