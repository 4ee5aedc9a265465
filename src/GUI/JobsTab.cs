/*
 * Keeps four job sliders and their labels matched to the current player's job allocations and ant
 * counts, and writes a slider the player moves back to the player. Update redraws every frame;
 * each change handler stores one allocation and redraws at once, reading every value back from the
 * player.
 */
using AntWar;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// A slider per job (scout, nurse, worker, soldier), each with a UILabel on its object for the job's ants.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Colony/Jobs Tab")]
    public sealed class JobsTab : MonoBehaviour
    {
        /// <summary>
        /// Refresh reads four entries, in scout, nurse, worker, soldier order.
        /// </summary>
        public UISlider[] sliders;

        /// <summary>
        /// Set while the sliders follow the player, so their change messages are ignored.
        /// </summary>
        private bool _refreshing;

        private void Update()
        {
            Refresh();
        }

        private void OnScoutChange(float value)
        {
            if (!_refreshing)
            {
                // The slider's value goes straight into the player's allocation, then Refresh sets
                // all four sliders back from the player.
                Player.Current.ScoutJobAllocation = value;
                Refresh();
            }
        }

        private void OnNurseChange(float value)
        {
            if (!_refreshing)
            {
                Player.Current.NurseJobAllocation = value;
                Refresh();
            }
        }

        private void OnWorkerChange(float value)
        {
            if (!_refreshing)
            {
                Player.Current.WorkerJobAllocation = value;
                Refresh();
            }
        }

        private void OnSoldierChange(float value)
        {
            if (!_refreshing)
            {
                Player.Current.SoldierJobAllocation = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            Player player = Player.Current;
            _refreshing = true;
            Show(0, "Jobs.Scouts", player.ScoutJobAllocation, player.ScoutAntCount);
            Show(1, "Jobs.Nurses", player.NurseJobAllocation, player.NurseAntCount);
            Show(2, "Jobs.Workers", player.WorkerJobAllocation, player.WorkerAntCount);
            Show(3, "Jobs.Soldiers", player.SoldierJobAllocation, player.SoldierAntCount);
            _refreshing = false;
        }

        private void Show(int job, string key, float allocation, int antCount)
        {
            sliders[job].value = allocation;
            // The label's format gets the ant count first and the allocation as a rounded
            // percentage second: 0.426 gives 43.
            sliders[job].GetComponent<UILabel>().text = string.Format(Localization.Localize(key), antCount, Mathf.RoundToInt(allocation * 100));
        }
    }
}
