/*
 * Shows the quest's task list and marks which tasks are done. Initialize loads the task-clear
 * prefab once, places one copy under each task root, records each copy's animator and "on" icon in
 * lists indexed like _taskRoots, and then calls complete. Show writes the task descriptions. Its
 * coroutine waits for the popup animation, marks each task, and only then connects the close
 * button. Show assumes Initialize has finished and that tasks.Count does not exceed the number of
 * roots and description labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestResults
{
    public class QuestTaskView : MonoBehaviour
    {
        [SerializeField]
        private Button _closeButton = null;

        [SerializeField]
        private GameObject[] _taskRoots = null;

        [SerializeField]
        private Text[] _taskDescription = null;

        [SerializeField]
        private Animator _popup = null;

        /// <summary>
        /// Both lists are index-aligned with _taskRoots, so entry i belongs to task row i.
        /// </summary>
        private readonly List<Animator> _taskAnimators = new List<Animator>();
        private readonly List<Image> _onIcons = new List<Image>();

        public void Initialize(Action complete)
        {
            LorderixAnimationUtil.LoadAsync("KadaiClear", prefab =>
            {
                for (var i = 0; i < _taskRoots.Length; ++i)
                {
                    var task = Instantiate(prefab);
                    _taskAnimators.Add(task.GetComponentInChildren<Animator>(true));
                    // The icon is found by a path relative to the instantiated prefab's root.
                    _onIcons.Add(task.transform.Find("ico-kadai/ico-kadai-on").GetComponent<Image>());
                    task.transform.SetParent(_taskRoots[i].transform, false);
                    task.transform.localPosition = Vector3.zero;
                }

                if (complete != null)
                {
                    complete();
                }
            });
        }

        public void Show(List<ViewQuestTask> tasks, List<int> completedTaskIds, List<int> clearedNowTaskIds, Action callback)
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();

            for (var i = 0; i < tasks.Count; i++)
            {
                _taskDescription[i].text = tasks[i].Description;
            }

            _closeButton.onClick.RemoveAllListeners();

            var coroutine = WaitPopupAnimationFinish(tasks, completedTaskIds, clearedNowTaskIds, callback);
            StartCoroutine(coroutine);
        }

        private IEnumerator WaitPopupAnimationFinish(List<ViewQuestTask> tasks, List<int> completedTaskIds, List<int> clearedNowTaskIds, Action callback)
        {
            while (_popup.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            for (var i = 0; i < tasks.Count; ++i)
            {
                var taskId = tasks[i].QuestTask.Id;
                var animator = _taskAnimators[i];

                // Newly cleared tasks are checked first, so a task in both lists plays the clear
                // animation instead of showing the static icon. Tasks in neither list are left as
                // instantiated.
                if (clearedNowTaskIds.Contains(taskId))
                {
                    animator.Play("ico-kadai");
                }
                else if (completedTaskIds.Contains(taskId))
                {
                    // Disabling the animator stops it from driving the icon, so the active and
                    // enabled state set below stays in effect.
                    animator.enabled = false;
                    var icon = _onIcons[i];
                    icon.gameObject.SetActive(true);
                    icon.enabled = true;
                }
            }

            yield return null;
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(() => OnClickedCloseButton(callback));
        }

        private void OnClickedCloseButton(Action callback)
        {
            // Unlike complete in Initialize, callback is not null-checked, so it must be supplied.
            // It runs before the panel hides.
            callback();
            gameObject.SetActive(false);
        }
    }
}
