/*
 * Runs a once-per-second countdown toward _nextCollectDate and reports it through onCollectChange,
 * either as an H:mm:ss label or as "Collect" with a flag saying whether collecting is allowed. The
 * interval comes from GameConfig when it is positive, and is 3 hours otherwise.
 * makeNextCollectDate turns that interval into a date, which a caller passes to
 * setNextCollectDate; that call refreshes the label at once.
 */
using System;
using System.Collections;
using UnityEngine;
using MelriRia;
using Math = System.Math;

namespace MelriRia
{
    public class CollectComponent : MonoBehaviour
    {
        public delegate void CollectChange(string newLabel, bool canCollect);

        static readonly int INITIAL_BONUS_BASE = 500;
        static readonly int INITIAL_BONUS_INTERVAL = 20;

        private DateTime _nextCollectDate;

        public CollectChange onCollectChange;

        private static readonly float DEFAULT_COLLECT_HOURS_INTERVAL = 3f;

        // Use this for initialization
        void Start()
        {
            StartCoroutine("collectTick");
        }

        IEnumerator collectTick()
        {
            while (true)
            {
                updateCollect();
                yield return new WaitForSeconds(1);
            }
        }

        private void updateCollect()
        {
            TimeSpan left = _nextCollectDate.Subtract(DateTime.Now);

            if (canCollect())
            {
                // Forcing zero makes the branch below show "Collect" whenever canCollect is true,
                // including when the date lies more than one interval ahead.
                left = new TimeSpan(0);
            }

            string str;
            bool enabled = false;
            if (left.TotalSeconds == 0)
            {
                str = "Collect";
                enabled = true;
            }
            else
            {
                // Wrapping the remaining ticks in a DateTime lets the H:mm:ss format print the
                // span, e.g. 1h 5m 3s prints 1:05:03.
                DateTime date = new DateTime(left.Ticks);
                str = date.ToString("H:mm:ss");
            }

            onCollectChange(str, enabled);
        }

        public void initiateUpdate()
        {
            updateCollect();
        }

        private float getCollectInterval()
        {
            if (GameConfig.data.collectHoursDuration > 0)
            {
                return GameConfig.data.collectHoursDuration;
            }

            return DEFAULT_COLLECT_HOURS_INTERVAL;
        }

        public float getInitialBonusHoursInterval()
        {
            return getCollectInterval();
        }

        public DateTime makeNextCollectDate()
        {
            // Rounded to whole minutes: 3 hours gives 180, and 0.01 hours gives 0.6, which rounds
            // to 1.
            return DateTime.Now.AddMinutes((int)Math.Round(this.getCollectInterval() * 60));
        }

        public bool canCollect()
        {
            TimeSpan left = _nextCollectDate.Subtract(DateTime.Now);
            // True once the date has passed, or when it lies further ahead than one interval, e.g.
            // 5 hours left with a 3-hour interval.
            if (left.Ticks <= 0 || getCollectInterval() < left.TotalHours)
                return true;

            return false;
        }

        public void setNextCollectDate(DateTime nextCollect)
        {
            this._nextCollectDate = nextCollect;
            updateCollect();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public int getCollectBonus(int level)
        {
            // Level 1 gives 500 and each level adds 20, so level 3 gives 540.
            return INITIAL_BONUS_BASE + INITIAL_BONUS_INTERVAL * (level - 1);
        }
    }
}
