namespace ObroRel
{
    // Job types of piping and duct measurement instances
    public enum JobType
    {
        /// <summary>
        /// Values start at 1, so zero is not a valid job type.
        /// </summary>
        DynamicPartialPiping = 1,
        DynamicCompletePiping,
        DynamicPartialPipingReplacement,
        StaticCompletePiping,
        DynamicPartialDuct,
        DynamicCompleteDuct,
        StaticCompleteDuct
    }
}
