/*
 * Runs the main menu's per-frame work after all Update calls. It sizes a bottom safe-area mask
 * once. While exaCheckFlag is set and no API access holds the semaphore, it swaps the body screen:
 * the new body comes from an additive async load or from the cached scene objects, is reparented
 * under generalofMenu, gets return state, and slides in through a tween on a dummy object. The
 * same pass activates an overlay deploy-menu scene once fade-out ends, recovers stamina from
 * elapsed time, snaps three swipe selectors to their centred item, counts down the guest reload
 * button and redraws header numbers when MenuUINumUpdate is raised. A tutorial exit check follows,
 * and pushReturnToTitleButton tears the menu down before title loading.
 */
using System;
using UnityEngine;
using System.Linq;
using JsonFx.Json;

public partial class MainMenuScript : MonoBehaviour {
  /// <summary>
  /// Sections run in order and two of them return early: a false exaCheckFlag stops everything
  /// after frameReading, and a finished deploy-menu load returns before stamina, selectors, header
  /// and tutorial handling.
  /// </summary>
  private void LateUpdate() {
      // SAFEAREA設定
      if (!this.isAlreadyMaskInitialize) {
          // The flag is set first, so the mask is measured and scaled only once for the lifetime
          // of this component.
          this.isAlreadyMaskInitialize = true;
          // Each corner marker's position is its own local position plus its parent's, so both
          // markers must sit two levels under a common frame for the subtraction below to compare
          // like with like.
          float tl_x = this.safeareaTL.transform.parent.localPosition.x + this.safeareaTL.transform.localPosition.x;
          float tl_y = this.safeareaTL.transform.parent.localPosition.y + this.safeareaTL.transform.localPosition.y;
          float br_x = this.safeareaBR.transform.parent.localPosition.x + this.safeareaBR.transform.localPosition.x;
          float br_y = this.safeareaBR.transform.parent.localPosition.y + this.safeareaBR.transform.localPosition.y;
          // 多少マージンを持ってくれているようです
          float x = Math.Max(br_x - tl_x + 10, 0);
          // Width is BR.x minus TL.x plus 10 and height is TL.y minus BR.y minus 7, since y grows
          // upward. Example: TL (-300, 500) and BR (300, -480) give x = 610 and y = 973. Max
          // clamps either to 0 when the markers cross.
          float y = Math.Max(tl_y - br_y - 7, 0);
          // マスク表示
          if (x > 0 && y > 0) {
              // The mask is scaled directly to the measured size in local units; the zero z scale
              // is taken as given. A zero width or height hides the mask instead.
              this.bottomSafeAreaMask.SetActive(true);
              this.bottomSafeAreaMask.transform.localScale = new Vector3(x, y, 0);
          } else {
              this.bottomSafeAreaMask.SetActive(false);
          }
      }

      // Cleared before the exaCheckFlag test, so this happens every frame even while the menu
      // logic is held.
      frameReading = false;

      // ----- メニューシステム基幹処理 ----- //
      if (exaCheckFlag == false) {
          return;
      }

      // While a slide-in runs (checker false), the anchor offset copies the dummy object's x each
      // frame, so the body moves as the tween moves that object from 1.5 to 0.
      if (asyncChangeAnimationFinishChecker == false && activeBodySceneObject != null) {
          asyncChangeAnimationAnchor.relativeOffset = new Vector2(asyncChangeAnimationObject.transform.localPosition.x, 0.0f);
      }

      // While the semaphore is held, body swaps, the overlay load, stamina, selectors, guest
      // button and header refresh all wait. The tutorial check after this block still runs.
      if (API_Access.AccessSemaphore) {
          // Body切り替え中はAPI通信処理を止める
          // 礼装画面の戻り設定でエラーが出るので
      } else {
          // A new swap starts only after the previous slide-in has finished, because the checker
          // is false for the whole animation.
          if (bodySceneChangeFlag && asyncChangeAnimationFinishChecker) {
            // 次のシーンの読み込みが終わったタイミングで今までのBodyの次へ移行する
            if (bodyMenuAsyncOperation != null
              && bodyMenuAsyncOperation.progress >= 0.9f
              && bodyMenuAsyncOperation.allowSceneActivation == false
              && bodyMenuAsyncLoadFlag) {
              // Unity's async load halts at progress 0.9 while allowSceneActivation is false.
              // Setting it true lets the load finish, and clearing bodyMenuAsyncLoadFlag marks
              // that activation was requested, which the isDone test below requires.
              bodyMenuAsyncOperation.allowSceneActivation = true;
              bodyMenuAsyncLoadFlag = false;
            }
            // Two ways in: no operation means the target body is taken from loadedBodyScene;
            // otherwise the loaded scene must be done and already released.
            if (bodyMenuAsyncOperation == null || (bodyMenuAsyncOperation != null && bodyMenuAsyncOperation.isDone && bodyMenuAsyncLoadFlag == false)) {

              // 可視・処理の退避
              bool asyncChangeAnimationFlag = true;
              if (bodyMenuAsyncOperation == null) {
                // キャッシュにあったとき
                if (activeBodySceneObject != null) {
                  // The outgoing body is parked under bodySceneCacheObject rather than destroyed,
                  // so it can come back later by name through loadedBodyScene.
                  activeBodySceneObject.transform.parent = bodySceneCacheObject.transform;
                } else {
                  asyncChangeAnimationFlag = false;
                }

                // The dictionary indexer requires asyncChangeTempSceneName to be a key already,
                // since no operation exists to load it.
                var newBodySceneObject = loadedBodyScene[asyncChangeTempSceneName];
                // とりあえず切り替え終わり
                newBodySceneObject.transform.parent = generalofMenu.transform;
                activeBodySceneObject = newBodySceneObject;
              } else {
                // The freshly loaded scene is found by an object whose name equals the scene name.
                // The scene must therefore hold such an active root object for the reparenting on
                // the next lines to work.
                var newBodySceneObject = GameObject.Find(asyncChangeTempSceneName);
                // とりあえず切り替え終わり
                newBodySceneObject.transform.parent = generalofMenu.transform;

                // Dictionary.Add throws on a duplicate key, so this path must only be taken for
                // names not yet cached.
                loadedBodyScene.Add(asyncChangeTempSceneName, newBodySceneObject);

                if (activeBodySceneObject != null) {
                  activeBodySceneObject.transform.parent = bodySceneCacheObject.transform;
                } else {
                  asyncChangeAnimationFlag = false;
                }
                activeBodySceneObject = newBodySceneObject;

                var behaviour = activeBodySceneObject.GetComponent<BodyMenuBase>();
                // Initialize is called only for a newly loaded body and its result becomes the
                // message receiver; a cached body keeps whatever asyncChangeEventReceiver already
                // held.
                asyncChangeEventReceiver = behaviour.Initialize();
              }

              // Web views and their buttons are closed on every completed swap, whichever path
              // supplied the body.
              closeWebView();
              closeWebViewCloseButton();
              closeWebViewBFButton();
              closeSupportButton();

              // Clearing the operation and bodySceneChangeFlag ends the swap, so this block is not
              // re-entered on the next frame.
              bodyMenuAsyncOperation = null;
              bodySceneChangeFlag = false;

              this.windowManager.tapDetailObject.SetActive(false);

              // 戻り状態管理
              if (asyncChangeEventResetReturn) {
                // Clearing runs before the push, so with both flags set the new body becomes the
                // only return entry.
                backStateManager.Clear();
              }

              // 戻り状態の設定
              if (asyncChangeEventPushReturn) {
                // The entry keeps the scene name, receiver, method and argument, so going back can
                // deliver the same message again.
                backStateManager.Push(new ReturnData(asyncChangeTempSceneName, asyncChangeEventReceiver, asyncChangeEventMethod, asyncChangeEventArgument));
              }

              // 次のBodyに設定をおくる
              if (asyncChangeEventReceiver != null && !String.IsNullOrEmpty(asyncChangeEventMethod)) {
                // DontRequireReceiver makes a missing method on the receiver a silent no-op rather
                // than an error.
                asyncChangeEventReceiver.SendMessage(asyncChangeEventMethod, asyncChangeEventArgument, SendMessageOptions.DontRequireReceiver);
              }

              // ----- アニメーションスキップオプションが設定されているか -> アニメーションなしに切り替え -----
              asyncChangeAnimationFinishChecker = false;
              // The checker is set false first. It stays false until finishBodyInAnimation, which
              // blocks new swaps and drives the anchor copy above.
              if (asyncChangeAnimationFlag && bodyMenuAnimSkipIn == false) {
                try {
                  asyncChangeAnimationAnchor = activeBodySceneObject.transform.GetComponentInChildren<UIAnchor>();
                  // The anchor starts at 1.5, the same value as the dummy's starting x, so the
                  // first copied frame does not jump.
                  asyncChangeAnimationAnchor.relativeOffset = new Vector2(1.5f, 0.0f);

                  // Bodyアニメーションを行うためのダミーオブジェクトを作成する
                  asyncChangeAnimationObject = new GameObject("anim_object");
                  // The dummy object only carries a tweened x; TweenPosition eases its local
                  // position from (1.5, 0, 0) to zero over BodyMenuTransAnimDuration.
                  asyncChangeAnimationObject.transform.localPosition = new Vector3(1.5f, 0.0f, 0.0f);
                  asyncChangeAnimationObject.transform.localScale = Vector3.one;
                  var tweenPosition = TweenPosition.Begin(asyncChangeAnimationObject, BodyMenuTransAnimDuration, new Vector3(0.0f, 0.0f, 0.0f));
                  tweenPosition.method = UITweener.Method.EaseOut;
                  tweenPosition.eventReceiver = mainMenuScriptObject;
                  // The tween calls finishBodyInAnimation by name on mainMenuScriptObject when it
                  // completes.
                  tweenPosition.callWhenFinished = "finishBodyInAnimation";
                } catch (Exception e) {
                  // Any exception, such as no UIAnchor under the new body, falls back to an
                  // unanimated state: finished flag set, input mask closed, dummy destroyed, error
                  // logged. finishBodyInAnimation is not sent on this path.
                  asyncChangeAnimationFinishChecker = true;
                  closeMenuInputMaskAlpha();

                  if (asyncChangeAnimationObject != null) {
                    UnityEngine.Object.Destroy(asyncChangeAnimationObject);
                    asyncChangeAnimationObject = null;
                  }

                  Utility.Log(e);
                }
              } else {
                // The no-animation path places the body at offset 0 at once, removes any leftover
                // dummy and calls finishBodyInAnimation through SendMessage on this object.
                asyncChangeAnimationFinishChecker = true;
                asyncChangeAnimationAnchor = activeBodySceneObject.transform.GetComponentInChildren<UIAnchor>();
                asyncChangeAnimationAnchor.relativeOffset = new Vector2(0.0f, 0.0f);

                if (asyncChangeAnimationObject != null) {
                  UnityEngine.Object.Destroy(asyncChangeAnimationObject);
                  asyncChangeAnimationObject = null;
                }

                this.SendMessage("finishBodyInAnimation");
              }

              if (festaStartChecker) {
                // Festa errors are raised only after a swap has completed, with the start check
                // taking precedence over the end check.
                gotoFestaError();
              //次回フェス期間エラーが発生した場合
              } else if (festaEndChecker) {
                gotoFestaEndError();
              }
            }
          }

        if (DeployMenuLoadFlag && Fade.fadeObject.isEndFadeOut) {
          // The overlay load starts only after fade-out has ended, and clearing the flag makes it
          // start once.
          DeployMenuLoadFlag = false;

          Utility.Log("メニュー上乗せシーン読み込み開始:" + asyncDeployMenuTempSceneName);
          onMenuDeployAsyncOperation = Application.LoadLevelAdditiveAsync(asyncDeployMenuTempSceneName);
          // The scene is added on top of the current ones with activation held, using the same 0.9
          // hold as the body load.
          onMenuDeployAsyncOperation.allowSceneActivation = false;
        }

        if (onMenuDeployAsyncOperation != null) {
          // 次のシーンの読み込みが終わったタイミングで今までのBodyの次へ移行する
          if(onMenuDeployAsyncOperation != null
            && onMenuDeployAsyncOperation.progress >= 0.9f
            && onMenuDeployAsyncOperation.allowSceneActivation == false) {
              onMenuDeployAsyncOperation.allowSceneActivation = true;
            }

          if (onMenuDeployAsyncOperation.isDone) {
            // Existing overlay objects are cleared without a fade before the new scene root, found
            // by the scene name, is reparented under onMenuDeployManager.
            DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObjectNoFade();

            var newDeployMenuSceneObject = GameObject.Find(asyncDeployMenuTempSceneName);
            // とりあえず切り替え終わり
            newDeployMenuSceneObject.transform.parent = onMenuDeployManager.transform;

            // ダブルプッシュで
            closeAllWindow();
            // バトル開始/ステータス確認で四角ボタンでBody切り替えを行った場合に処理を飛ばし、
            // 上乗せシーンに入るとエフェクトのデプスが変になってしまう
            setAllMenuActive(false);

            // Clearing the operation ends the overlay load. The fade-in and the return that follow
            // skip the rest of this frame.
            onMenuDeployAsyncOperation = null;

            // ----- フェードイン -----
            Fade.fadeObject.StartFadeIn();
            return;
          }
        }

      // スタミナ回復 1分に1回(の予定)
      if (MenuCommon.UserCore.Stamina < MenuCommon.UserCore.StaminaMax) {
        // A null StaminaUseTime means no recovery clock is running, so it starts from now. Stamina
        // already at or above max skips this whole block.
        if (!MenuCommon.UserCore.StaminaUseTime.HasValue) {
          MenuCommon.UserCore.StaminaUseTime = DateTime.Now;
        }
        TimeSpan timeToNowspan = DateTime.Now - MenuCommon.UserCore.StaminaUseTime.Value;
        // Only whole intervals count. Example: interval 300 s and 750 s elapsed give tension 2, so
        // stamina rises by 2 and the clock moves ahead 600 s, carrying the other 150 s into the
        // next interval.
        int tension = (int)(timeToNowspan.TotalSeconds / MenuCommon.UserCore.StaminaInterval);
        if (tension > 0) {
          MenuUINumUpdate = true;
          MenuCommon.UserCore.Stamina += tension;
          // Reaching max clamps stamina and stops the clock, so no recovery builds up while full.
          if (MenuCommon.UserCore.Stamina >= MenuCommon.UserCore.StaminaMax) {
            MenuCommon.UserCore.Stamina = MenuCommon.UserCore.StaminaMax;
            MenuCommon.UserCore.StaminaUseTime = null;
          } else {
            TimeSpan tensionSpan = new TimeSpan(0, 0, MenuCommon.UserCore.StaminaInterval * tension);
            MenuCommon.UserCore.StaminaUseTime =
              MenuCommon.UserCore.StaminaUseTime + tensionSpan;
          }
        }

        // The clock can be null here when the recovery above just reached max, and then no
        // countdown is drawn.
        if (MenuCommon.UserCore.StaminaUseTime != null) {
          // StaminaNext shows minutes:seconds until the next single point. Otherwise the label
          // shows hours:minutes until full, with days folded into hours.
          if (MenuCommon.Option.StaminaNext) {
            DateTime nextRecover = MenuCommon.UserCore.StaminaUseTime.Value + new TimeSpan(0, 0, MenuCommon.UserCore.StaminaInterval);
            TimeSpan restTime = nextRecover - DateTime.Now;
            menuHeaderObject.transform.Find("Stamina/TextFont_Time").GetComponent<UILabel>().text = String.Format("{0:D2} : {1:D2}", restTime.Minutes, restTime.Seconds);
          } else {
            int resNum = MenuCommon.UserCore.StaminaMax - MenuCommon.UserCore.Stamina;
            // Example: 5 points missing, interval 300 s, clock started 100 s ago gives full in
            // 1400 s, shown as "00 : 23".
            DateTime nextRecover = MenuCommon.UserCore.StaminaUseTime.Value + new TimeSpan(0, 0, MenuCommon.UserCore.StaminaInterval * resNum);
            TimeSpan restTime = nextRecover - DateTime.Now;
            menuHeaderObject.transform.Find("Stamina/TextFont_Time").GetComponent<UILabel>().text = String.Format("{0:D2} : {1:D2}", restTime.Days * 24 + restTime.Hours, restTime.Minutes);
          }
        }
      }

        // The weapon selector has two modes. While the snap tween's object exists, the panel is
        // shifted by minus its x and the clip centre set to its x, so content and clip move
        // together.
        if (weaponFilterObject.activeSelf) {
          if (filterSortAnimationObject != null) {
            var draggablePanelObject = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;
            var draggablePanel = draggablePanelObject.GetComponent<UIPanel>();
            var localPosition = draggablePanelObject.transform.localPosition;
            var clipRange = draggablePanel.clipRange;
            // CLIP修正
            draggablePanelObject.transform.localPosition = new Vector3(-filterSortAnimationObject.transform.localPosition.x, localPosition.y, localPosition.z);
            draggablePanel.clipRange = new Vector4(filterSortAnimationObject.transform.localPosition.x, clipRange.y, clipRange.z, clipRange.w);
          } else {
            var draggablePanelObject = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;
            var draggablePanel = draggablePanelObject.GetComponent<UIPanel>();
            var draggablePanelScript = draggablePanelObject.GetComponent<UIDraggablePanel>();

            if (draggablePanelScript.Pressed) {
              // Holding the panel clears the check, and the frame where Pressed turns from true to
              // false sets it. The previous state is stored afterwards for the next frame's
              // comparison.
              filterSortWeaponCheck = false;
            } else {
              if (filterSortWeaponPressed && draggablePanelScript.Pressed == false) {
                filterSortWeaponCheck = true;
              }
            }
            filterSortWeaponPressed = draggablePanelScript.Pressed;

            if (filterSortWeaponCheck) {
              // The snap waits until drag momentum falls below 0.001, and the check stays set
              // until then.
              if (draggablePanelScript.currentMomentum.magnitude < 0.001f) {
                if (filterSortAnimationObject == null) {
                  // センター武器取得
                  var center = FilterSortWeaponCategoryDaisyChain.findNearCenterCategory();
                  // The centred category is written into the sort setting indexed by the current
                  // catalog category and saved at once.
                  MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.CatalogCategory].weapon = center.GetComponent<FilterSortWeaponCategoryDaisyChain>().WeaponCategory;
                  MenuCommon.SaveSort();

                  var clipRange = draggablePanel.clipRange;
                  // アニメーション実行
                  filterSortAnimationObject = new GameObject("filter_anim_object");
                  filterSortAnimationObject.transform.localPosition = new Vector3(clipRange.x, 0, 0);
                  filterSortAnimationObject.transform.localScale = Vector3.one;
                  // A 0.1 s tween moves a new dummy from the current clip x to the centred item's
                  // x. The target x is kept in filterSortAnimatonMagnitude and momentum is zeroed
                  // so the panel stops coasting.
                  var tween = TweenPosition.Begin(filterSortAnimationObject, 0.1f, new Vector3(center.transform.localPosition.x, 0, 0));
                  tween.eventReceiver = gameObject;
                  tween.callWhenFinished = "finishFilterSortCategoryAnim";
                  filterSortAnimatonMagnitude = center.transform.localPosition.x;
                  draggablePanelScript.currentMomentum = Vector3.zero;
                }
                filterSortWeaponCheck = false;
              }
            }
          }
          // The chain is updated every frame while visible. The sound plays only when the centred
          // item changes after the first frame, because a null previous centre is skipped.
          FilterSortWeaponCategoryDaisyChain.chainUpdate();
          var current = FilterSortWeaponCategoryDaisyChain.findNearCenterCategory();
          if (WeaponCenterObject != null && WeaponCenterObject != current) {
            SoundDrv.PlaySe("se1038");
          }
          WeaponCenterObject = current;
        }

        // Same snap pattern for the job skill selector, with its own fields and callback, saving a
        // job skill id instead of a weapon category.
        if (jobSkillFilterObject.activeSelf) {
          if (filterSortAnimationObject_JobSkill != null) {
            var draggablePanelObject = JobSkillFilterDaisyChain.DraggablePanelObject;
            var draggablePanel = draggablePanelObject.GetComponent<UIPanel>();
            var localPosition = draggablePanelObject.transform.localPosition;
            var clipRange = draggablePanel.clipRange;

            // CLIP修正
            draggablePanelObject.transform.localPosition = new Vector3(-filterSortAnimationObject_JobSkill.transform.localPosition.x, localPosition.y, localPosition.z);
            draggablePanel.clipRange = new Vector4(filterSortAnimationObject_JobSkill.transform.localPosition.x, clipRange.y, clipRange.z, clipRange.w);
          } else {
            var draggablePanelObject = JobSkillFilterDaisyChain.DraggablePanelObject;
            var draggablePanel = draggablePanelObject.GetComponent<UIPanel>();
            var draggablePanelScript = draggablePanelObject.GetComponent<UIDraggablePanel>();

            if (draggablePanelScript.Pressed) {
              filterSortJobSkillCheck = false;
            } else {
              if (filterSortJobSkillPressed && draggablePanelScript.Pressed == false) {
                filterSortJobSkillCheck = true;
              }
            }
            filterSortJobSkillPressed = draggablePanelScript.Pressed;

            if (filterSortJobSkillCheck) {
              if (draggablePanelScript.currentMomentum.magnitude < 0.001f) {
                if (filterSortAnimationObject_JobSkill == null) {
                  // センター武器取得
                  var center = JobSkillFilterDaisyChain.findNearCenterCategory();
                  MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.CatalogCategory].jobskill = center.GetComponent<JobSkillFilterDaisyChain>().JobSkillId;
                  MenuCommon.SaveSort();

                  var clipRange = draggablePanel.clipRange;
                  // アニメーション実行
                  filterSortAnimationObject_JobSkill = new GameObject("filter_anim_object");
                  filterSortAnimationObject_JobSkill.transform.localPosition = new Vector3(clipRange.x, 0, 0);
                  filterSortAnimationObject_JobSkill.transform.localScale = Vector3.one;
                  var tween = TweenPosition.Begin(filterSortAnimationObject_JobSkill, 0.1f, new Vector3(center.transform.localPosition.x, 0, 0));
                  tween.eventReceiver = gameObject;
                  tween.callWhenFinished = "finishFilterSortCategoryAnim_JobSkill";
                  filterSortAnimatonMagnitude_JobSkill = center.transform.localPosition.x;
                  draggablePanelScript.currentMomentum = Vector3.zero;
                }
                filterSortJobSkillCheck = false;
              }
            }
          }

          JobSkillFilterDaisyChain.chainUpdate();

          var current = JobSkillFilterDaisyChain.findNearCenterCategory();
          if (JobSkillCenterObject != null && JobSkillCenterObject != current) {
            SoundDrv.PlaySe("se1038");
          }
          JobSkillCenterObject = current;
        }

        // Same snap pattern for the element selector, only while ChainEnable is set; the chosen
        // ElementType goes to Menu_Mystic.MysticOption without a save.
        if (windowManager.mysticDetail.activeSelf) {
          var mysticDetail = windowManager.mysticDetail.GetComponent<MysticDetail>();
          var mysticElementAttach = mysticDetail.Detail_ElementAttach.GetComponent<MysticDetail_ElementAttach>();

          if (mysticElementAttach.ChainEnable) {
            if (mysticElementAnimationObject != null) {
              var draggablePanelObject = AddElementDaisyChain.DraggablePanelObject;
              var draggablePanel = draggablePanelObject.GetComponent<UIPanel>();
              var localPosition = draggablePanelObject.transform.localPosition;
              var clipRange = draggablePanel.clipRange;

              // CLIP修正
              draggablePanelObject.transform.localPosition = new Vector3(-mysticElementAnimationObject.transform.localPosition.x, localPosition.y, localPosition.z);
              draggablePanel.clipRange = new Vector4(mysticElementAnimationObject.transform.localPosition.x, clipRange.y, clipRange.z, clipRange.w);
            } else {
              var draggablePanelObject = AddElementDaisyChain.DraggablePanelObject;
              var draggablePanel = draggablePanelObject.GetComponent<UIPanel>();
              var draggablePanelScript = draggablePanelObject.GetComponent<UIDraggablePanel>();

              if (draggablePanelScript.Pressed) {
                mysticElementCheck = false;
              } else {
                if (mysticElementPressed && draggablePanelScript.Pressed == false) {
                  mysticElementCheck = true;
                }
              }
              mysticElementPressed = draggablePanelScript.Pressed;

              if (mysticElementCheck) {

                if (draggablePanelScript.currentMomentum.magnitude < 0.001f) {
                  if (mysticElementAnimationObject == null) {
                    // センター武器取得
                    var center = AddElementDaisyChain.findNearCenterCategory();
                    Menu_Mystic.MysticOption = center.GetComponent<AddElementDaisyChain>().ElementType;

                    var clipRange = draggablePanel.clipRange;
                    // アニメーション実行
                    mysticElementAnimationObject = new GameObject("filter_anim_object");
                    mysticElementAnimationObject.transform.localPosition = new Vector3(clipRange.x, 0, 0);
                    mysticElementAnimationObject.transform.localScale = Vector3.one;
                    var tween = TweenPosition.Begin(mysticElementAnimationObject, 0.1f, new Vector3(center.transform.localPosition.x, 0, 0));
                    tween.eventReceiver = gameObject;
                    tween.callWhenFinished = "finishMysticElementAnim";
                    mysticElementAnimatonMagnitude = center.transform.localPosition.x;
                    draggablePanelScript.currentMomentum = Vector3.zero;
                  }
                  mysticElementCheck = false;
                }
              }
            }

            AddElementDaisyChain.chainUpdate();

            var current = AddElementDaisyChain.findNearCenterCategory();
            if (ElementCenterObject != null && ElementCenterObject != current) {
               SoundDrv.PlaySe("se1038");
            }
            ElementCenterObject = current;

            //  フォーカスを当てる属性 @ 文字  白  それ以外灰色
            mysticElementAttach.setFocusText();
            var childCount = mysticDetail.ElementParent.childCount;
            // Only a direct child of ElementParent that is the centred object is drawn white; all
            // others are grey, so centred items must be those direct children.
            for (int i = 0; i < childCount; i++) {
              var child = mysticDetail.ElementParent.GetChild(i);
              if (ElementCenterObject == child.gameObject) {
                child.GetComponent<UISprite>().color = Color.white;
              } else {
                child.GetComponent<UISprite>().color = Color.gray;
              }
            }
          }
        }


        if (guestReloadButtonObject.activeSelf) {
          // Counted in frames while visible. A value of N keeps the button disabled for N frames,
          // then it reaches -1, is clamped to 0 and stays enabled on later frames.
          guestReloadCount--;
          if (guestReloadCount < 0) {
            guestReloadCount = 0;
            guestReloadButtonObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
            guestReloadButtonObject.GetComponent<BoxCollider>().enabled = true;
          } else {
            guestReloadButtonObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
            guestReloadButtonObject.GetComponent<BoxCollider>().enabled = false;
          }
        }

        // 所持ジェムなどの更新
        if (MenuUINumUpdate) {
          // Runs only when MenuUINumUpdate is raised, for example by stamina recovery, and the
          // flag is cleared at the end.
          menuHeaderObject.transform.Find("Gem").GetComponent<UILabel>().text = MenuCommon.UserPoint.Gem.ToString();
          menuHeaderObject.transform.Find("FriendPoint").GetComponent<UILabel>().text = MenuCommon.UserPoint.FriendPoint.ToString();
          menuHeaderObject.transform.Find("Gil").GetComponent<UILabel>().text = MenuCommon.UserPoint.Gil.ToString();
          for (int i = 0; i < 6; i++) {
            // Labels Element1_Num to Element6_Num show Element[0] to Element[5].
            menuHeaderObject.transform.Find("Element" + (i + 1) + "_Num").GetComponent<UILabel>().text = MenuCommon.UserPoint.Element[i].ToString();
          }

          menuHeaderObject.transform.Find("EXP/TextFont_RankNum").GetComponent<UILabel>().text = MenuCommon.UserCore.Rank.ToString();
          var maxNum = MenuCommon.NeedRankExp(MenuCommon.UserCore.Rank);
          // Shows earned over needed experience. Example: need 1000 with 250 left gives "750 /
          // 1000" and a 0.75 gauge; a need of 0 sets the gauge to 0 instead of dividing.
          var resNum = maxNum - MenuCommon.RestRankExp();
          menuHeaderObject.transform.Find("ExpNum").GetComponent<UILabel>().text = resNum + " / " + maxNum;
          if (maxNum == 0) {
            menuHeaderObject.transform.Find("EXP/Menu_Gauge").GetComponent<SimpleGauge>().setGauge((float)(0), 0, 0);
          } else {
            menuHeaderObject.transform.Find("EXP/Menu_Gauge").GetComponent<SimpleGauge>().setGauge((float)resNum / maxNum, 0, 0);
          }

          if (MenuCommon.UserCore.Stamina > MenuCommon.UserCore.StaminaMax) {
            // Stamina over max is coloured green with NGUI's [00FF00]...[-] markup.
            menuHeaderObject.transform.Find("Stamina_Num").GetComponent<UILabel>().text = String.Format("[00FF00]{0}[-] / {1}", MenuCommon.UserCore.Stamina, MenuCommon.UserCore.StaminaMax);
          } else {
            menuHeaderObject.transform.Find("Stamina_Num").GetComponent<UILabel>().text = MenuCommon.UserCore.Stamina + " / " + MenuCommon.UserCore.StaminaMax;
          }
          if (MenuCommon.UserCore.StaminaMax == 0) {
            menuHeaderObject.transform.Find("Stamina/Menu_Gauge").GetComponent<SimpleGauge>().setGauge((float)(0), 0, 0);
          } else {
            menuHeaderObject.transform.Find("Stamina/Menu_Gauge").GetComponent<SimpleGauge>().setGauge((float)(MenuCommon.UserCore.Stamina) / MenuCommon.UserCore.StaminaMax, 0, 0);
          }

          if (MenuCommon.UserCore.Stamina >= MenuCommon.UserCore.StaminaMax) {
            // At or above max the countdown block is skipped, so the time label is reset here.
            menuHeaderObject.transform.Find("Stamina/TextFont_Time").GetComponent<UILabel>().text = "00 : 00";
          }

          userNameObject.GetComponent<UILabel>().text = MenuCommon.UserCore.UserName;

          // With a known title, the name is moved to the title label's right edge, its x plus
          // relativeSize.x times scale. Without one, the title is blanked and the name goes back
          // to UserNameBasePosition.
          if(MasterData.PlayerTitle.ContainsKey(MenuCommon.UserCore.NowTitle)) {
            this.userTitle.text = String.Format("【{0}】", MasterData.PlayerTitle[MenuCommon.UserCore.NowTitle].Name);
            userNameObject.transform.localPosition = new Vector3(this.userTitle.transform.localPosition.x + this.userTitle.relativeSize.x * this.userTitle.transform.localScale.x, userNameObject.transform.localPosition.y, userNameObject.transform.localPosition.z);
          } else {
            this.userTitle.text = String.Empty;
            userNameObject.transform.localPosition = UserNameBasePosition;
          }

          // MognutNum 更新
          updateMogNutNum(MenuCommon.UserPoint.MogNut);

          // Unit catalogs show unit counts and item catalogs show item counts. Capacity is the
          // normal plus quest inventory, and categories not listed leave the count unchanged.
          switch (Menu_ItemListScript.CatalogCategory) {
            case MenuCommon.ItemCatalogCategory.SelectPartyCharacter:
            case MenuCommon.ItemCatalogCategory.CharacterList:
            case MenuCommon.ItemCatalogCategory.FusionCharacter:
            case MenuCommon.ItemCatalogCategory.ExFusionCharacter:
            case MenuCommon.ItemCatalogCategory.OverFusionCharacter:
            case MenuCommon.ItemCatalogCategory.SkillFusionPremium:
            case MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion:
            case MenuCommon.ItemCatalogCategory.SkillFusionMaterial://素材選択中のスキル合成武器
            case MenuCommon.ItemCatalogCategory.OverFusionMaterial:
            case MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter:
            case MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter: // 武器ベースの汎用プラス
            case MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter: // 超限界突破
            case MenuCommon.ItemCatalogCategory.SelectLeader:
            case MenuCommon.ItemCatalogCategory.SelectPartySupport: //サポート武器選択
            case MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial:
            case MenuCommon.ItemCatalogCategory.TransParamBaseCharacter:
            case MenuCommon.ItemCatalogCategory.TransParamMoveCharacter: //素材選択中のステータス確認出現武器
              updateDispNum(MenuCommon.UserUnit.PossData.Count, MenuCommon.UserUnit.InventoryNum + MenuCommon.UserUnit.InventoryNum_Quest);
              break;
            case MenuCommon.ItemCatalogCategory.Weapon:
            case MenuCommon.ItemCatalogCategory.NoOwnerItem:
            case MenuCommon.ItemCatalogCategory.ItemList:
            case MenuCommon.ItemCatalogCategory.ItemAlchemy:
            case MenuCommon.ItemCatalogCategory.ItemExAlchemy:
            case MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy:
            case MenuCommon.ItemCatalogCategory.SkillPrismMaterial:
            case MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon:
            case MenuCommon.ItemCatalogCategory.GilgameshPresent:
            case MenuCommon.ItemCatalogCategory.RecycleWeapon:
            case MenuCommon.ItemCatalogCategory.SelectGearAbility:
            case MenuCommon.ItemCatalogCategory.SelectSetGear:
              updateDispNum(MenuCommon.UserItem.PossData.Count, MenuCommon.UserItem.InventoryNum + MenuCommon.UserItem.InventoryNum_Quest);
              break;
          }
          MenuUINumUpdate = false;
        }
      }

      // チュートリアル中ならボタン判定をはずす
      if (IsTutorial && TutorialCommon.GetTutoId() == 10 && TutorialCommon.IsActive() == false) {
        IsTutorial = false;

        MenuCommon.Tutorial2.Progress = 11;
        MenuCommon.SaveTutorial();
        MenuCommon.DispInitInformation = false;

        //★追加
        tutorialFadeSkil = true;
        setUI(MenuCommon.UI.None, MenuCommon.UI2.None);
        dispMenuInputMaskAlpha();

        checkLoginBonus();
      }
  }

  private void pushReturnToTitleButton() {
    // Assets are unloaded and the party fixed before the window closes and the input mask shows,
    // and only then does title loading begin.
    AssetLoader.Unload();

    SoundDrv.PlaySe("se1001");
    Menu_PartyScript.ReturnFixParty();
    closeMenuWindow();
    dispMenuInputMask();
    SeqList.Title.EntryLoading();
  }
}
