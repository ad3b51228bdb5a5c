using UnityEngine;
using Xunit;

public class EngineTests
{
}
