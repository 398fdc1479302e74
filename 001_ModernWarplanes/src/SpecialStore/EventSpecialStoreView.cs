/*
 * Adds a countdown to the event's end on top of the base store view. A coroutine started on enable
 * refreshes it once a second, and it is stopped on disable.
 */
using System.Collections;

using ModernWarplanes;

using UnityDI;

using UnityEngine;
using UnityEngine.UI;

using DraviBex.SharedLogicClient;

namespace SpecialStore
{
    public class EventSpecialStoreView : SpecialStoreView
    {
        [SerializeField]
        Text _endTimeTxt;

        IngameEventController _eventController;

        /// <summary>
        /// One cached WaitForSeconds is reused on every tick instead of allocating a new one each
        /// second.
        /// </summary>
        WaitForSeconds _secondYield = new WaitForSeconds(1f);

        protected override void OnEnable()
        {
            base.OnEnable();

            _eventController = ContainerHolder.Container.Resolve<IngameEventController>();

            StartCoroutine(UpdateTimer());
        }

        /// <summary>
        /// Stopping here ends the endless loop, and OnEnable starts a fresh one, so toggling the
        /// view never leaves two timers running.
        /// </summary>
        void OnDisable()
        {
            StopAllCoroutines();
        }

        IEnumerator UpdateTimer()
        {
            while (true)
            {
                var timeSpan = _eventController.TimeTillEventEnd();
                // Shows only days while at least a day remains, hours and minutes under a day, and
                // minutes and seconds under an hour. For example, 1d 5h shows just 1, and 0d 2h
                // 30m shows 2 and 30.
                if (timeSpan.Days > 0)
                    _endTimeTxt.text = string.Format(I2.Loc.ScriptLocalization.Get("days"), timeSpan.Days);
                else if (timeSpan.Hours > 0)
                    _endTimeTxt.text = string.Format(I2.Loc.ScriptLocalization.Get("hm_short"), timeSpan.Hours, timeSpan.Minutes);
                else
                    _endTimeTxt.text = string.Format(I2.Loc.ScriptLocalization.Get("ms_short"), timeSpan.Minutes, timeSpan.Seconds);
                yield return _secondYield;
            }
        }
    }
}
