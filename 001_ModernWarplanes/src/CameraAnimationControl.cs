/*
 * Lets an Animator move the camera during a landing. The start call parents the camera to the
 * vehicle's animation root, blocks CameraControl's own translation and plays the Landing state;
 * the end call reverses each step. Initialization must run first, and it leaves the animator
 * disabled until a landing starts.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class CameraAnimationControl : MonoBehaviour
{
    public CameraControl _cameraControl;

    public VehShip _vehicle;

    public Animator _animator;

    private bool _animationIsPlayed;

    public void Initialization(CameraControl cameraControl, VehShip veh, Animator anim)
    {
        _cameraControl = cameraControl;
        _vehicle = veh;
        _animator = anim;

        _animator.enabled = false;
    }

    public void OnLandingStart()
    {
        //rotate / move at parent transform
        _cameraControl.transform.SetParent(_vehicle.CameraAnimarionRoot.transform);

        //turn off base move
        _cameraControl._blockTranslate = true;

        _cameraControl.transform.position = Vector3.zero;
        // The local position set after parenting is what holds, pinning the camera to the root's
        // origin.
        _cameraControl.transform.localPosition = Vector3.zero;
        _cameraControl.transform.rotation = Quaternion.identity;

        _animator.enabled = true;
        _animator.SetBool("Landing", true);

        _animationIsPlayed = true;
    }

    public void OnLandingEnd()
    {
        // Unparenting keeps the current world pose, so the camera resumes from where the animation
        // left it.
        _cameraControl.transform.SetParent(null);
        _cameraControl._blockTranslate = false;

        _animator.SetBool("Landing", false);
        _animator.enabled = false;

        _animationIsPlayed = false;
    }

    private void Update()
    {
        if (_animationIsPlayed == false)
        {
            return;
        }

        _cameraControl.transform.position = Vector3.zero;
        _cameraControl.transform.localPosition = Vector3.zero;
        _cameraControl.transform.localRotation = Quaternion.identity;
    }
}
