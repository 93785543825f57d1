/*
 * Attaches a cover component to a smart object after the object is created. The component is built
 * from the inspector-set resistance config, cover index, animation clip tables, side anchors,
 * delta and center lock. The new cover is then announced through a register-cover event on the
 * current context's dispatcher. MorphoWeaponKeyToAnimationClip backs each clip table: it stores
 * one flat list and reads it as a grid with a row per morphology and a column per weapon family.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Controller;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using RenleTia;
using CyneTor.AiSmartObject;
using CyneTor.Attribute;
using CyneTor.Event;
using CyneTor.Enum;
using CyneTor.Type;
using CyneTor.Helper;

namespace CyneTor.AI.PostInitController
{
    public class CoverPostSmartObjectCreationController : PostSmartObjectCreationController
    {
        public CoverStatConfig coverStatConfig;
        public int coverIndex;

        [SerializeField]
        [FBXPath("Assets/Gfx/3D/Characters/{ManStd}_Animations/{AR}/{ManStd}_{AR}_Crouch_CoveredMove.FBX")]
        public MorphoWeaponKeyToAnimationClip rightClips;

        [SerializeField]
        [FBXPath("Assets/Gfx/3D/Characters/{ManStd}_Animations/{AR}/{ManStd}_{AR}_Crouch_CoveredMove.FBX")]
        public MorphoWeaponKeyToAnimationClip leftClips;

        [SerializeField]
        [FBXPath("Assets/Gfx/3D/Characters/{ManStd}_Animations/{AR}/{ManStd}_{AR}_Crouch_CoveredMove.FBX")]
        public MorphoWeaponKeyToAnimationClip shootClips;

        [SerializeField]
        [FBXPath("Assets/Gfx/3D/Characters/{ManStd}_Animations/{AR}/{ManStd}_{AR}_Sprint_End.FBX")]
        public MorphoWeaponKeyToAnimationClip sprintEndClips;

        [SerializeField]
        [FBXPath("Assets/Gfx/3D/Characters/{ManStd}_Animations/{AR}/{ManStd}_{AR}_Sprint_EndBack.FBX")]
        public MorphoWeaponKeyToAnimationClip sprintEndBackClips;
        public Transform leftAnchor;
        public Transform rightAnchor;
        public float delta;
        public bool lockCenter;

        public override void PostInitialization(SmartObject smartObject)
        {
            // coverStatConfig must be assigned, and only its coverResistanceBonus is passed on to
            // the component.
            CoverSmartObjectComponent cover = new CoverSmartObjectComponent(smartObject, coverStatConfig.coverResistanceBonus, coverIndex, leftClips, rightClips, shootClips, sprintEndClips, sprintEndBackClips, leftAnchor, rightAnchor, delta, lockCenter);
            smartObject.AddComponent(cover);
            // The event is dispatched after AddComponent, so listeners receive a cover that is
            // already attached to its smart object.
            ContextHandler.GetInstance().CurrentContext.dispatcher.Dispatch(new RegisterCoverEvent(RegisterCoverEvent.REGISTER_COVER, cover));
        }
    }

    [Serializable]
    public class MorphoWeaponKeyToAnimationClip
    {
        [SerializeField]
        private List<AnimationClip> _clips;

        public AnimationClip GetAnimation(string morphology, WeaponFamilyEnum weaponFamily)
        {
            // The incoming weapon family is replaced by AR, so every lookup reads the AR column
            // whatever the caller passes.
            weaponFamily = WeaponFamilyEnum.AR;

            // The helper's morphologies are copied into a new list, so removing MAN_HVY leaves the
            // helper's collection untouched.
            List<string> morphologies = new List<string>(MorphologyHelper.MORPHOLOGIES);

            morphologies.Remove(MorphologyHelper.MAN_HVY);

            int morphologyIndex = morphologies.IndexOf(morphology);

            List<string> weaponFamilies = new List<string>(System.Enum.GetNames(typeof(WeaponFamilyEnum)));

            weaponFamilies.Remove(WeaponFamilyEnum.SHD.ToString());

            int weaponFamilyIndex = weaponFamilies.IndexOf(weaponFamily.ToString());

            // This is a row-major index into _clips: with three remaining families, morphology 2
            // and family 1 give 2*3+1=7. An unknown morphology gets -1 from IndexOf, which
            // produces a wrong or negative index, and an out-of-range index makes the list indexer
            // throw.
            int index = morphologyIndex * weaponFamilies.Count + weaponFamilyIndex;

            return _clips[index];
        }
    }
}
