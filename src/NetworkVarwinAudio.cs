/*
 * Mirrors a VarwinAudio component on the same object from the server to clients. Looping, volume
 * and speed travel as server-written network variables, which clients copy once on spawn and then
 * apply through change callbacks. Play, pause, stop, mute and seek travel as client RPCs, which
 * the server's FixedUpdate sends when the local audio differs from the state it last recorded.
 * Clients subscribe on spawn and unsubscribe on despawn.
 */
using UnityEngine;
using Unity.Netcode;

namespace Varwin.Types.VarwinAudio_5224d1b14af24efa86f01b8fcc1065c3
{
    public class NetworkVarwinAudio : NetworkBehaviour
    {
        private VarwinAudio _targetBehaviour;
        
        /// <summary>
        /// Only the server may write these; the initial values are replaced by the server's own
        /// audio settings at spawn.
        /// </summary>
        public NetworkVariable<VarwinAudio.SetLoopedOptions> SetLoopedOption = new NetworkVariable<VarwinAudio.SetLoopedOptions>(VarwinAudio.SetLoopedOptions.Looped, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
        public NetworkVariable<float> Volume = new NetworkVariable<float>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
        public NetworkVariable<float> Speed = new NetworkVariable<float>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
        /// <summary>
        /// The server's last recorded audio state. It starts false, so audio already playing at
        /// spawn sends Play on the first fixed step.
        /// </summary>
        private bool _isPlaying;
        private bool _isMuted;
        /// <summary>
        /// Playback time recorded at the end of the previous fixed step; it starts at 0.
        /// </summary>
        private double _time;

        public override void OnNetworkSpawn()
        {
            _targetBehaviour = GetComponent<VarwinAudio>();

            // The server seeds the variables from its local audio, and clients take them and
            // listen for later changes.
            if (IsServer)
            {
                SetLoopedOption.Value = _targetBehaviour.SetLoopedOption;
                Volume.Value = _targetBehaviour.Volume;
                Speed.Value = _targetBehaviour.Speed;
            }
            else
            {
                _targetBehaviour.SetLoopedOption = SetLoopedOption.Value;
                _targetBehaviour.Volume = Volume.Value;
                _targetBehaviour.Speed = Speed.Value;
                SetLoopedOption.OnValueChanged += OnSetLoopedOptionChanged;
                Volume.OnValueChanged += OnVolumeChanged; 
                Speed.OnValueChanged += OnSpeedChanged;
            }
        }

        private void OnSetLoopedOptionChanged(VarwinAudio.SetLoopedOptions oldValue, VarwinAudio.SetLoopedOptions newValue)
        {
            _targetBehaviour.SetLoopedOption = newValue;
        }
        
        private void OnVolumeChanged(float oldValue, float newValue)
        {
            _targetBehaviour.Volume = newValue;
        }

        private void OnSpeedChanged(float oldValue, float newValue)
        {
            _targetBehaviour.Speed = newValue;
        }

        private void FixedUpdate()
        {
            if (!IsServer)
            {
                return;
            }

            if (SetLoopedOption.Value != _targetBehaviour.SetLoopedOption)
            {
                SetLoopedOption.Value = _targetBehaviour.SetLoopedOption;
            }
            
            // The 0.001 tolerance keeps tiny float differences from being resent, e.g. 0.5 against
            // 0.5004 writes nothing.
            if (Mathf.Abs(Volume.Value - _targetBehaviour.Volume) > 0.001f)
            {
                Volume.Value = _targetBehaviour.Volume;
            }
            
            if (Mathf.Abs(Speed.Value - _targetBehaviour.Speed) > 0.001f)
            {
                Speed.Value = _targetBehaviour.Speed;
            }

            if (_isPlaying != _targetBehaviour.IsPlaying())
            {
                _isPlaying = _targetBehaviour.IsPlaying();

                if (_isPlaying)
                {
                    PlayClientRpc();
                }
                else
                {
                    // Audio that is no longer playing is either paused or stopped, and clients
                    // need to know which.
                    if (_targetBehaviour.IsPaused())
                    {
                        PauseClientRpc();
                    }
                    else
                    {
                        StopClientRpc();
                    }
                }
            }

            if (_isMuted != _targetBehaviour.IsMuted)
            {
                _isMuted = _targetBehaviour.IsMuted;
                SetMutedClientRpc(_isMuted);
            }

            // Steady playback moves the time only a little between fixed steps, so only a jump
            // sends a seek: from 10.0 to 3.0 the gap is 7 > 0.5, and clients seek to 3.0.
            if (Mathf.Abs((float)(_time - _targetBehaviour.CurrentTime)) > 0.5f)
            {
                SeekClientRpc((float)_targetBehaviour.CurrentTime);
            }

            // Recorded on every step, so steady progress never piles up into a false seek.
            _time = _targetBehaviour.CurrentTime;
        }

        [ClientRpc]
        private void PlayClientRpc()
        {
            // PlaySound is a coroutine, so it has to be started rather than just called.
            StartCoroutine(_targetBehaviour.PlaySound());
        }

        [ClientRpc]
        private void PauseClientRpc()
        {
            _targetBehaviour.Pause();
        }

        [ClientRpc]
        private void StopClientRpc()
        {
            _targetBehaviour.Stop();
        }

        [ClientRpc]
        private void SeekClientRpc(float time)
        {
            _targetBehaviour.Seek(time);
        }

        [ClientRpc]
        private void SetMutedClientRpc(bool value)
        {
            _targetBehaviour.IsMuted = value;
        }

        public override void OnNetworkDespawn()
        {
            // The server never subscribed to the change callbacks, so it has nothing to remove.
            if (IsServer)
            {
                return;
            }
            SetLoopedOption.OnValueChanged -= OnSetLoopedOptionChanged;
            Volume.OnValueChanged -= OnVolumeChanged;
            Speed.OnValueChanged -= OnSpeedChanged;
        }
    }
}
