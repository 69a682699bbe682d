/*
 * Drives the turn-order row of battle icons: which icon acts next, how TU counts down, and where
 * each icon slides. BI_NewTurnAction closes a turn by sending the acting icon out with the new tu,
 * lowering every icon's TU, and then calling ShiftOver(true). ShiftOver lays the living icons out
 * left to right and passes control to UpdateActiveCharacter. BI_AddBattleIcon moves an icon to a
 * new TU, and BI_AddBattleSlots inserts one; both open a gap in the row and slide the icon into
 * it. All of these are coroutines paced by WaitForSeconds, and the turn coroutines stop early once
 * fightOver is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CombatManager
{
    /// <summary>
    /// Starts the ability's own coroutine without waiting for it. After combatSpeed seconds it
    /// sends SM_Action to the source and, for abilities that target opponents, SM_Attacked with the
    /// source to the target. These messages follow that timer whether or not the ability's
    /// coroutine has finished.
    /// </summary>
    public IEnumerator ExecuteMobAbility(MobAbility_Combat ability, Character source, Character target)
    {
        StartCoroutine(ability.Execute(source, target));
        yield return new WaitForSeconds(combatSpeed);
        source.gameObject.SendMessage("SM_Action", SendMessageOptions.DontRequireReceiver);
        if (ability.TargetsOpponents)
            target.gameObject.SendMessage("SM_Attacked", source, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// After timer seconds, a debug-used mob ability returns to targeting for the active character
    /// and DebugMobAbilityInUse is cleared, so the next call takes the normal path. Otherwise the
    /// counter finishes through CounterComplete.
    /// </summary>
    public IEnumerator DebugCounter(float timer)
    {
        yield return new WaitForSeconds(timer);
        if (DebugMobAbilityInUse)
        {
            CombatTargetingScript.SetState("targeting");
            CombatTargetingScript.UpdateTargeting(activeCharacter);
            DebugMobAbilityInUse = false;
        }
        else
        {
            StartCoroutine(CounterComplete());
        }
    }

    /// <summary>
    /// Each DeathUpdate here is started, not awaited, so the fightOver checks after the waits are
    /// what stop the turn when a fight ends partway through.
    /// </summary>
    public IEnumerator BI_NewTurnAction()
    {
        //check dead and change character
        StartCoroutine(DeathUpdate());
        yield return new WaitForSeconds(endOfTurnDelay);
        if (fightOver)
            yield break;

        //get the lowest Tu out of the field.
        BattleIcon Icon = BI_GetLowestTu(null);

        // The icon picked before this line is kept for the rest of the turn even after its TU
        // changes. Only when it belongs to activeCharacter does it exit and take tu.
        if (Icon != null && Icon.GetCharacter() == activeCharacter) { //if the most recently active character is the one holding the lowest TU, we know that character's animation is complete
            Icon.DoExit();
        }

        yield return new WaitForSeconds(endOfTurnExitDelay);
        // The TU is set after the exit delay and before lowest_tu is read below.
        if (Icon != null && Icon.GetCharacter() == activeCharacter)
            Icon.SetTu(tu);
        if (fightOver)
            yield break;
        int lowest_tu = 0;
        if (BI_GetLowestTu(null) != null)
        {
            lowest_tu = BI_GetLowestTu(null).tu;
        }

        // Every icon drops by the smaller of tu and the lowest TU on the field. For example, with
        // tu 40 and icons at 25, 40 and 70, lowest_tu is 25 and they become 0, 15 and 45.
        BattleIcon[] icon_array = BI_GetBattleIcons();
        if (tu < lowest_tu) {
            for (int j = 0; j < icon_array.Length; ++j) {
                if (icon_array[j] != null) {
                    icon_array[j].AdjustTu(-tu);
                    icon_array[j].UpdateTuDisplay();
                }
            }
        } else {
            for (int k = 0; k < icon_array.Length; ++k) {
                if (icon_array[k] != null) {
                    icon_array[k].AdjustTu(-lowest_tu);
                    icon_array[k].UpdateTuDisplay();
                }
            }
        }
        // The icon taken at the start of the turn goes back to the TU arrow at waiting scale with
        // its TU bar shown. Its entry plays only if its character is still alive.
        if (Icon != null) {
            Icon.SetPosition(tuArrowX);
            Icon.StoreCurrentPosition();
            Icon.transform.localScale = Icon.waitingPosition_scale;
            Icon.ShowTuBar(true);

            Icon.UpdateTuDisplay();
        } else {
            Debug.Log("icon0 was found to be null! some weird stuff is about to happen...");
        }
        yield return new WaitForSeconds(combatSpeed);
        if (Icon != null && Icon.GetCharacter().GetIsAlive()) {
            Icon.DoEntry();
            yield return new WaitForSeconds(endOfTurnExitDelay);
        }
        yield return new WaitForSeconds(combatSpeed);
        StartCoroutine(DeathUpdate());
        if (fightOver)
            yield break;
        yield return new WaitForSeconds(combatSpeed);
        StartCoroutine(ShiftOver(true));
    }

    /// <summary>
    /// Lays out the living icons in BI_Sort order. The battlePosition 0 icon goes to its active
    /// spot at active scale with no TU bar, and every later icon is placed after it, each slot
    /// advancing glob by that icon's scaled width plus xBuffer.
    /// </summary>
    public IEnumerator ShiftOver(bool isTurnOrder)
    {
        StartCoroutine(DeathUpdate());
        if (fightOver)
            yield break;
        StartCoroutine(DeathUpdate());
        if (fightOver)
            yield break;

        BattleIcon[] icon_array = BI_GetBattleIcons_Living();
        BattleIcon lowestTu_icon = null;
        icon_array = BI_Sort(icon_array);
        int xStart = 0;
        if (icon_array.Length > 0) xStart = (int)icon_array[0].activePosition_coords.x;
        int glob = 0;
        for (int i = 0; i < icon_array.Length; ++i) {
            if (icon_array[i] != null) {
                icon_array[i].SetIsMoving(false);
                icon_array[i].ResetLerp();
                icon_array[i].StoreCurrentPosition();

                // glob is set only by the battlePosition 0 icon, so the sorted order must bring it
                // before the waiting icons; the int casts drop fractions. Example: active x 100,
                // width 80 and activePosition_xBuffer 10 give glob 190; a waiting icon of width 80
                // at scale 0.5 with xBuffer 5 targets 190 and moves glob to 235.
                if (icon_array[i].battlePosition == 0) {
                    icon_array[i].SetTargetPosition(icon_array[i].activePosition_coords.x);
                    icon_array[i].transform.localScale = icon_array[i].activePosition_scale;
                    icon_array[i].ShowTuBar(false);

                    glob = (int)icon_array[i].activePosition_coords.x;
                    glob = (int)(glob + icon_array[i].trans.rect.width);
                    glob = (int)(glob + icon_array[i].activePosition_xBuffer);
                }
                if (icon_array[i].battlePosition >= 1) {
                    icon_array[i].SetTargetPosition(glob);
                    glob = (int)(glob + icon_array[i].trans.rect.width * icon_array[i].waitingPosition_scale.x);
                    glob = glob + icon_array[i].xBuffer;
                }
                icon_array[i].SetIsMoving(true);
            }
        }
        // After a tenth of a second, every icon again gets the stop, reset and store steps, so its
        // current spot becomes the start of its next move.
        yield return new WaitForSeconds(0.1f);
        for (int ii = 0; ii < icon_array.Length; ii++) {
            if (icon_array[ii] != null) {
                icon_array[ii].SetIsMoving(false);
                icon_array[ii].ResetLerp();
                icon_array[ii].StoreCurrentPosition();
            }
        }
        // Only the turn-order call goes on to update the active character's effects and pick the
        // next actor. BI_AddBattleIcon passes false to get just the layout.
        if (isTurnOrder) {
            yield return new WaitForSeconds(0.04f);         //a little delay for the battle icons to move.
            StartCoroutine(DeathUpdate());
            if (activeCharacter != null)
            {
                activeCharacter.gameObject.SendMessage("SM_EffectLateUpdate", SendMessageOptions.DontRequireReceiver);
            }
            yield return new WaitForSeconds(0.04f);
            if (activeCharacter != null && activeCharacter.GetBattleIcon() != null)
            {
                activeCharacter.GetBattleIcon().UpdateEffects();
            }
            StartCoroutine(DeathUpdate());
            StartCoroutine(UpdateActiveCharacter());
        }
    }

    /// <summary>
    /// Moves p's icon to its TU plus tuAmount, with a floor of 5, and slides it into the row. An
    /// icon already at 5 TU or less is left alone. For example, tu 20 with tuAmount -18 gives 2,
    /// which is raised to 5.
    /// </summary>
    public IEnumerator BI_AddBattleIcon(Character p, int tuAmount)
    {
        BattleIcon icon = p.GetBattleIconScript();
        if (icon.tu <= 5)
            yield break;

        BattleIcon[] icon_array = BI_GetBattleIcons();
        List<BattleIcon> j = new List<BattleIcon>();
        List<BattleIcon> k = new List<BattleIcon>();
        BattleIcon target = null;
        BattleIcon lowest_icon = null;
        float beforeAfterOffset = 0;
        int tuPosition = icon.tu + tuAmount;

        if (tuPosition < 5)
            tuPosition = 5;
        for (int i = 0; i < icon_array.Length; ++i) {
            if (icon_array[i] != null) {
                if (icon_array[i] == icon || icon_array[i].tu <= tuPosition)
                    continue;
                j.Add(icon_array[i]);
            }
        }
        // k refers to the same list as j, holding the other icons with more TU than the new
        // position. j is replaced in one branch, but k keeps these icons.
        k = j;
        icon_array = j.ToArray();
        lowest_icon = BI_GetLowestTu(icon_array);

        icon.SetTu(tuPosition);
        icon.UpdateTuDisplay();

        // With no higher icon, an offset after the lowest-TU other icon is computed. Otherwise
        // each higher icon jumps right at once by its own scaled width plus xBuffer, opening a
        // gap.
        if (lowest_icon == null || lowest_icon == icon) {
            icon_array = BI_GetBattleIcons();
            j = new List<BattleIcon>();
            for (int i = 0; i < icon_array.Length; ++i) {
                if (icon_array[i] != null) {
                    if (icon_array[i] == icon)
                        continue;
                    j.Add(icon_array[i]);
                }
            }
            icon_array = j.ToArray();
            target = BI_GetLowestTu(icon_array);
            beforeAfterOffset = target.trans.anchoredPosition.x + target.trans.rect.width * target.waitingPosition_scale.x + target.xBuffer;
        } else {
            foreach (BattleIcon con in j) {
                if (con != icon) {
                    float off = con.trans.anchoredPosition.x + con.trans.rect.width * con.waitingPosition_scale.x + con.xBuffer;
                    Vector2 pose = con.trans.anchoredPosition;
                    pose.x = off;
                    con.trans.anchoredPosition = pose;
                }
            }
        }

        // With no higher icons the coroutine ends here: the new TU is set and shown, but the icon
        // does not move and the row is not relaid. Otherwise the target is one slot left of the
        // lowest higher icon after its shift, which is where that icon stood. For example, an icon
        // shifted from 200 to 245 by a 40-wide scaled slot plus xBuffer 5 gives 200 again.
        BattleIcon[] newTest = k.ToArray();
        if (newTest.Length > 0) {
            BattleIcon duh = BI_GetLowestTu(newTest);
            if (duh != icon)
                beforeAfterOffset = duh.trans.anchoredPosition.x - (duh.trans.rect.width * duh.waitingPosition_scale.x + duh.xBuffer);
        } else {
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
        icon.SetIsMoving(false);
        icon.ResetLerp();
        icon.StoreCurrentPosition();
        icon.SetTargetPosition(beforeAfterOffset);
        icon.SetIsMoving(true);
        yield return new WaitForSeconds(0.5f);

        // Once the slide has had half a second, every icon's spot is stored. ShiftOver(false) then
        // relays the row without advancing the turn, and the mob and player arrays are refreshed.
        icon_array = BI_GetBattleIcons();
        for (int i = 0; i < icon_array.Length; ++i) {
            icon_array[i].SetIsMoving(false);
            icon_array[i].ResetLerp();
            icon_array[i].StoreCurrentPosition();
        }
        StartCoroutine(ShiftOver(false)); //instantly update the rest of this stuff
        UpdateMobArray(); UpdatePlayerArray();
    }

    /// <summary>
    /// Places insert in the row at tuPosition, or, with -1, five TU after the icon with the highest
    /// TU. It opens a gap the same way BI_AddBattleIcon does.
    /// </summary>
    public IEnumerator BI_AddBattleSlots(BattleIcon insert, int tuPosition, bool doIntro)
    {
        BattleIcon[] icon_array = BI_GetBattleIcons();
        List<BattleIcon> j = new List<BattleIcon>();
        BattleIcon farthest = null;
        float closest_neighbor = 0;
        if (tuPosition == -1) {
            farthest = BI_GetHighestTu(null);
            tuPosition = farthest.tu + 5;
            closest_neighbor = farthest.trans.anchoredPosition.x + farthest.trans.rect.width * farthest.waitingPosition_scale.x + farthest.xBuffer;
        } else {
            insert.SetTu(tuPosition);

            for (int i = 0; i < icon_array.Length; ++i) {
                if (icon_array[i] != null) {
                    if (icon_array[i] == insert || icon_array[i].tu <= insert.tu)
                        continue;
                    j.Add(icon_array[i]);
                }
            }
            icon_array = j.ToArray();
            BattleIcon ooo = BI_GetLowestTu(icon_array);
            // When no other icon has more TU, the slot is right after the highest-TU other icon.
            // Otherwise the slot is the current x of the lowest higher icon, and all higher icons
            // shift one slot right.
            if (ooo == null) {
                icon_array = BI_GetBattleIcons();
                j = new List<BattleIcon>();
                for (int i = 0; i < icon_array.Length; ++i) {
                    if (icon_array[i] != null) {
                        if (icon_array[i] == insert)
                            continue;
                        j.Add(icon_array[i]);
                    }
                }
                icon_array = j.ToArray();
                BattleIcon bu = BI_GetHighestTu(icon_array);
                closest_neighbor = bu.trans.anchoredPosition.x + bu.trans.rect.width * bu.waitingPosition_scale.x + bu.xBuffer;
            }
            else {
                closest_neighbor = ooo.trans.anchoredPosition.x;
                foreach (BattleIcon closerIcon in j) {
                    if (closerIcon != null) {
                        float offset = closerIcon.trans.anchoredPosition.x + closerIcon.trans.rect.width * closerIcon.waitingPosition_scale.x + closerIcon.xBuffer;
                        Vector2 pos = closerIcon.trans.anchoredPosition;
                        pos.x = offset;
                        closerIcon.trans.anchoredPosition = pos;
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.4f);
        // In the -1 case this is where insert first gets its TU; in the other case it repeats the
        // earlier value.
        insert.SetTu(tuPosition);
        insert.UpdateTuDisplay();
        insert.SetIsMoving(false);
        insert.ResetLerp();
        // With doIntro, the icon is put on its slot at once, and its target is taken from
        // GetStoredX right after that spot is stored, before TriggerIntro. Without it, the icon
        // stays where it is, is sent to the slot, and gets 0.2 s more.
        if (doIntro) {
            float goalx = closest_neighbor;
            Vector2 pos = insert.trans.anchoredPosition;
            pos.x = goalx;
            insert.trans.anchoredPosition = pos;
            insert.StoreCurrentPosition();
            insert.SetTargetPosition(insert.GetStoredX());
            insert.StoreCurrentPosition();
            insert.TriggerIntro();
        } else {
            insert.StoreCurrentPosition();
            insert.SetTargetPosition(closest_neighbor);
            insert.TriggerIntro();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.4f);
        // Unlike BI_AddBattleIcon, this ends without ShiftOver, so after the positions are stored
        // only the mob and player arrays are refreshed.
        icon_array = BI_GetBattleIcons();
        for (int i = 0; i < icon_array.Length; ++i) {
            icon_array[i].SetIsMoving(false);
            icon_array[i].ResetLerp();
            icon_array[i].StoreCurrentPosition();
        }
        UpdateMobArray();
        UpdatePlayerArray();
    }
}
