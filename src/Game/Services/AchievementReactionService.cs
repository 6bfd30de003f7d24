/*
 * Shows unlocked achievements one at a time as a sliding popup. Unlock events only add to a queue.
 * A coroutine started in Setup loops forever: it takes the next achievement, fills in its
 * translated name and icon, and slides the panel from y -300 up to 0. It then holds for three
 * seconds, slides back and hides the panel.
 */
using Game.Classes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uFrame.Kernel;
using UniRx;

namespace Game.Services
{
    public class AchievementReactionService : SystemServiceMonoBehavior
    {
        public RectTransform rectTransform;

        public Queue<AchievementCounterService.sAchievement> unlockedQueue = new Queue<AchievementCounterService.sAchievement>();

        public override void Setup()
        {
            base.Setup();

            this.OnEvent<AchievementUnlockedEvent>().Subscribe(x => {
                unlockedQueue.Enqueue(x.achievement);
            });

            // Setup starts the panel hidden and off-screen, so the first slide-in begins from
            // -300.
            rectTransform.gameObject.SetActive(false);
            SetPosition(-300);

            StartCoroutine(_Process());
        }

        public void SetPosition(float y)
        {
            Vector3 p = rectTransform.anchoredPosition;
            p.y = y;
            rectTransform.anchoredPosition = p;
        }

        public IEnumerator _Process()
        {
            while (true)
            {
                if (unlockedQueue.Count > 0)
                {
                    rectTransform.gameObject.SetActive(true);
                    var achievement = unlockedQueue.Dequeue();

                    rectTransform.GetComponentInChildren<Text>().text = TR._(achievement.name);
                    // The sprite is loaded from Resources/Icons/Achievements under the
                    // achievement's icon name; if no Sprite is found there, null is assigned.
                    rectTransform.transform.FindChild("Image").GetComponentInChildren<Image>().sprite = Resources.Load(string.Format("Icons/Achievements/{0}", achievement.icon), typeof(Sprite)) as Sprite;

                    float t = 0;
                    SoundManager.GetInstance().PlaySound("build_up", false, -1f);

                    while(t<1.0f)
                    {
                        SetPosition(Mathf.Lerp(-300, 0, t));
                        t += Time.deltaTime;
                        yield return null;
                    }
                    SetPosition(0);

                    yield return new WaitForSeconds(3.0f);

                    // The slide-out starts from the t the slide-in ended on, which can be a little
                    // over 1, so both slides last about one second.
                    while (t > 0f)
                    {
                        SetPosition(Mathf.Lerp(-300, 0, t));
                        t -= Time.deltaTime;
                        yield return null;
                    }

                    SetPosition(-300);
                    rectTransform.gameObject.SetActive(false);
                }

                yield return null;
            }
        }
    }
}
