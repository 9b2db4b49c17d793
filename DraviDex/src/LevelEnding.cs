/*
 * Serializable pairing of a conclusion event type with its level result.
 */
using System;

[Serializable]
public class LevelEnding
{
    public LevelConclusionEventType LevelConclusionEventType;
    public LevelResultType LevelResultType;

}
