/*
 * Plays a press effect on a Region's relativeScale: Press shrinks it from 1 toward 0.85, Release
 * grows it from 0.85 back to 1, and Do runs both legs in one coroutine. Each coroutine reads the
 * shared region and range fields, which every call overwrites, so a leg that is still running
 * follows the latest target and range. A loop ends early once the Region is destroyed, because
 * Unity's bool check on the object then fails.
 */
using UnityEngine;
using System.Collections;
using Moon.Gui;
using Moon.Core;

namespace Moon.Effects
{
    public class RegionScale : Singleton<RegionScale>
    {
        private Region region;
        private TimeRangeVar scaleOut;
        private TimeRangeVar scaleIn;

        public void Do(GameObject target)
        {
            region = target.GetComponent<Region>();
            // A target without a Region starts nothing, but region is still left set to null.
            if (region != null)
            {
                scaleOut = new TimeRangeVar(1f, 0.85f, 0.05f);
                scaleIn = new TimeRangeVar(0.85f, 1f, 0.05f);
                StartCoroutine(Scale());
            }
        }

        public void Press(GameObject target)
        {
            region = target.GetComponent<Region>();
            if (region != null)
            {
                scaleOut = new TimeRangeVar(1f, 0.85f, 0.05f);
                StartCoroutine(ScaleOut());
            }
        }

        public void Release(GameObject target)
        {
            region = target.GetComponent<Region>();
            if (region != null)
            {
                scaleIn = new TimeRangeVar(0.85f, 1f, 0.05f);
                StartCoroutine(ScaleIn());
            }
        }

        private IEnumerator Scale()
        {
            scaleOut.Start();
            while (!scaleOut.Done()) {
                if (region) {
                    region.relativeScale = scaleOut.Value();
                } else {
                    break;
                }
                yield return null;
            }
            // The grow leg starts once the shrink loop ends or breaks; if the Region was
            // destroyed, it breaks on its first check instead of animating.
            scaleIn.Start();
            while (!scaleIn.Done()) {
                if (region) {
                    region.relativeScale = scaleIn.Value();
                } else {
                    break;
                }
                yield return null;
            }
            // One more frame passes before the coroutine finishes.
            yield return null;
        }

        private IEnumerator ScaleOut()
        {
            scaleOut.Start();
            while (!scaleOut.Done()) {
                if (region) {
                    region.relativeScale = scaleOut.Value();
                } else {
                    break;
                }
                yield return null;
            }
            yield return null;
        }

        private IEnumerator ScaleIn()
        {
            scaleIn.Start();
            while (!scaleIn.Done()) {
                if (region) {
                    region.relativeScale = scaleIn.Value();
                } else {
                    break;
                }
                yield return null;
            }
            yield return null;
        }
    }
}
