/*
 * Delegate type for reporting progress by ID, with a bool result callback.
 */
namespace GooglePlayGames {
  using System;
  using UnityEngine;

  internal delegate void ReportProgress(string id, double progress,
      Action<bool> callback);
}
