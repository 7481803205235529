/*
 * Switches between a close and a far crowd object by the main camera's zoom: a field of view below
 * _criticalFieldOfView shows the close crowd, anything else shows the far one, and an active match
 * preview always forces the far crowd. UpdateCrowd runs at Start and whenever the static
 * field-of-view or preview-disabled events fire.
 */
using System;
using UnityEngine;

public class Crowd : MonoBehaviour
{
    [SerializeField] private MatchPreview _matchPreview;
    [SerializeField] private GameObject _closeDistanceCrowd;
    [SerializeField] private GameObject _farDistanceCrowd;
    [SerializeField] private float _criticalFieldOfView;

    public enum CrowdState
    {
        Close,
        Far
    }

    private Camera _mainCamera;
    /// <summary>
    /// Starts as Close, the enum's first value, and keeps its last value when no main camera is
    /// found.
    /// </summary>
    private CrowdState _currentCrowdState;

    public void UpdateCrowd()
    {
        UpdateCrowdState();
        ActivateCrowd();
    }

    private void Start()
    {
        InitializeComponents();
        SignForEvents();
        UpdateCrowd();
    }

    private void InitializeComponents()
    {
        _mainCamera = Camera.main;
    }

    private void SignForEvents()
    {
        PlayerCamera.OnFieldOfViewChanged += UpdateCrowd;
        MatchPreview.OnPreviewDisabled += UpdateCrowd;
    }

    private void OnDestroy()
    {
        // The events are static, so a reloaded scene must not keep calling the destroyed crowd.
        PlayerCamera.OnFieldOfViewChanged -= UpdateCrowd;
        MatchPreview.OnPreviewDisabled -= UpdateCrowd;
    }

    private void ActivateCrowd()
    {
        switch (_currentCrowdState)
        {
            case CrowdState.Close:
                // Only the close state treats the far crowd as optional; the far state needs both
                // objects assigned.
                if (_farDistanceCrowd) _farDistanceCrowd.SetActive(false);
                _closeDistanceCrowd.SetActive(true);
                break;
            case CrowdState.Far:
                _closeDistanceCrowd.SetActive(false);
                _farDistanceCrowd.SetActive(true);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void UpdateCrowdState()
    {
        if (_matchPreview.IsActive)
        {
            _currentCrowdState = CrowdState.Far;
            return;
        }
        
        if (!_mainCamera)
        {
            return;
        }
        
        _currentCrowdState = _mainCamera.fieldOfView < _criticalFieldOfView ? CrowdState.Close : CrowdState.Far;
    }
}
