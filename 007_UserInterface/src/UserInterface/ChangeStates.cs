namespace UserInterface
{
    /// <summary>
    /// The state of an EnterToCommitTextbox's last commit, shown by its ellipses.
    /// </summary>
    public enum ChangeStates
    {
        NoChange,
        PendingChange,
        SuccessfulChange,
        FailedChange
    }
}
