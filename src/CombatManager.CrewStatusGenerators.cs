public partial class CombatManager : UnityEngine.MonoBehaviour, CameraListener {
	internal sealed partial class awl : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal sealed partial class awm : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// State 2 runs after a half-second pause. The lerp is reset and the start
					// position stored before the target is set, so movement begins from the icon's
					// current spot.
					gvx.SetIsMoving(false);
					gvx.ResetLerp();
					gvx.StoreCurrentPosition();
					gvx.SetTargetPosition(gwe);
					gvx.SetIsMoving(true);
					return Yield(3, new UnityEngine.WaitForSeconds(0.5f));
				case 3:
					gvy = gxe.BI_GetBattleIcons();
					gww = 0;
					gwx = gvy;
					gwy = gwx.Length;
					for (; gww < gwy; gww++) {
						// Once motion has had half a second, every icon is stopped and its
						// position stored, so ShiftOver and the array refreshes see settled
						// positions.
						gwx[gww].SetIsMoving(false);
						gwx[gww].ResetLerp();
						gwx[gww].StoreCurrentPosition();
					}
					gxe.StartCoroutine(gxe.ShiftOver(false));
					gxe.UpdateMobArray();
					gxe.UpdatePlayerArray();
					YieldDefault(1);
					return false;
				}
				if (!gxb) {
					return false;
				}
				// Entry on the first resume. Each Effect on the target can add to or subtract from
				// the incoming daze; with a daze of 3 and effects returning -1 and -2, the total
				// reaches 0 and the daze is cancelled.
				gvu = gxb.gameObject.GetComponents<Effect>();
				gvv = 0;
				gwn = 0;
				gwo = gvu;
				gwp = gwo.Length;
				for (; gwn < gwp; gwn++) {
					gvv += gwo[gwn].IncomingDaze(gxc);
				}
				gxc += gvv;
				if (gxc <= 0) {
					UnityEngine.MonoBehaviour.print("Daze negated on " + gxb + "!!!");
					return false;
				}
				gvx = gxb.GetBattleIconScript();
				gvy = gxe.BI_GetBattleIcons();
				gvz = new UnityScript.Lang.Array();
				gwa = new UnityScript.Lang.Array();
				gwb = null;
				gwc = -1;
				gwd = null;
				gwe = 0;
				if (gxb.isMob) {
					gwf = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/EFX/Effects/Other/Generic_DazeEffectParticle"), gxb.myHitFx.transform.position, UnityEngine.Quaternion.identity);
				}
				if (!gxd) {
					gwq = 0;
					gwr = gvy;
					gws = gwr.Length;
					for (; gwq < gws; gwq++) {
						// Keeps only the other icons whose tu stays strictly above the dazed
						// icon's new tu; these are the ones it has to pass along the bar.
						if (gwr[gwq] == null || gwr[gwq] == gvx || gwr[gwq].tu <= gvx.tu + gxc) {
							continue;
						}
						gvz.Push(gwr[gwq]);
					}
					gwa = gvz;
					gvy = (BattleIcon[])gvz.ToBuiltin(typeof(BattleIcon));
				}
				gwd = gxe.BI_GetHighestTu(gvy);
				// If the dazed icon already holds the highest tu, only its value and display
				// change, and no marker moves.
				if (gwd == gvx) {
					gvx.SetTu(gvx.tu + gxc);
					gvx.UpdateTuDisplay();
					return false;
				}
				if (gvx) {
					gvx.SetTu(gvx.tu + gxc);
					gvx.UpdateTuDisplay();
				}
				// A true gxd updates tu only and skips the bar animation entirely.
				if (gxd) {
					YieldDefault(1);
					return false;
				}
				// With no icon left to pass, the target x is set one slot beyond the highest-tu
				// icon among all the others.
				if (gwd == null || gwd == gvx) {
					gvy = gxe.BI_GetBattleIcons();
					gvz = new UnityScript.Lang.Array();
					gwt = 0;
					gwu = gvy;
					gwv = gwu.Length;
					for (; gwt < gwv; gwt++) {
						if (gwu[gwt] == null || gwu[gwt] == gvx) {
							continue;
						}
						gvz.Push(gwu[gwt]);
					}
					gvy = (BattleIcon[])gvz.ToBuiltin(typeof(BattleIcon));
					gwb = gxe.BI_GetHighestTu(gvy);
					// Target x is the anchor x plus the scaled width plus the buffer. With x =
					// 100, width 50, scale 0.8 and buffer 10, the result is 150.
					gwe = gwb.trans.anchoredPosition.x + gwb.trans.rect.width * gwb.waitingPosition_scale.x + gwb.xBuffer;
				}
				else {
					gwj = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(gvz);
					while (gwj.MoveNext()) {
						gwi = gwj.Current;
						gwd = gwi as BattleIcon;
						UnityScript.Lang.UnityRuntimeServices.Update(gwj, gwi);
						// Each passed icon is shifted one scaled slot width plus buffer to the
						// right, opening a gap for the dazed marker.
						gwz = gwd.trans.anchoredPosition.x + gwd.trans.rect.width * gwd.waitingPosition_scale.x + gwd.xBuffer;
						gxa = gwd.trans.anchoredPosition;
						gxa.x = gwz;
						gwd.trans.anchoredPosition = gxa;
					}
				}
				gwk = gwa.ToBuiltin(typeof(BattleIcon)) as BattleIcon[];
				if (gwk.Length > 0) {
					gwl = gxe.BI_GetLowestTu(gwk);
					if (gwl != gvx) {
						// When some icons were passed, the dazed marker lands one slot to the left
						// of the lowest of them, overriding the value set above.
						gwe = gwl.trans.anchoredPosition.x - (gwl.trans.rect.width * gwl.waitingPosition_scale.x + gwl.xBuffer);
					}
				}
				return Yield(2, new UnityEngine.WaitForSeconds(0.5f));
			}
		}
	}
	[System.Serializable]
	internal sealed class UpdateCrewStatusBarsRoutine : Boo.Lang.GenericGenerator<object> {
		internal CombatManager manager;
		public UpdateCrewStatusBarsRoutine(CombatManager self_) {
			manager = self_;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new Enumerator(manager);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
			internal CombatManager manager;
			public Enumerator(CombatManager self_) {
				manager = self_;
			}
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				// Runs one frame after the first resume, so the status is refreshed a frame later
				// rather than at once.
				case 2:
					if (manager.crewStatus) {
						CrewStatus.GetInstance().UpdateCrewStatus();
					}
					YieldDefault(1);
					return false;
				}
				if (!manager.crewStatus) {
					manager.crewStatus = CrewStatus.GetInstance();
				}
				return YieldDefault(2);
			}
		}
	}
	[System.Serializable]
	internal sealed class SetHealthInstantlyOnResumeRoutine : Boo.Lang.GenericGenerator<object> {
		internal BattleIcon icon;
		internal Character character;
		public SetHealthInstantlyOnResumeRoutine(BattleIcon i, Character c) {
			icon = i;
			character = c;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new Enumerator(icon, character);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
			internal BattleIcon icon;
			internal Character character;
			public Enumerator(BattleIcon i, Character c) {
				icon = i;
				character = c;
			}
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				// Two yields delay the health set by two frames after resume; it is skipped if
				// either the icon or the character has been destroyed.
				case 2:
					return YieldDefault(3);
				case 3:
					if (icon && character) {
						icon.SetHealthInstantly((int)character.GetHealth());
					}
					YieldDefault(1);
					return false;
				}
				return YieldDefault(2);
			}
		}
	}
}
