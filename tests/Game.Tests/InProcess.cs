using Xunit;

// Tests that boot the game in the test process share its engine, so they run one at a time.
[CollectionDefinition ("InProcess", DisableParallelization = true)]
public class InProcess { }
