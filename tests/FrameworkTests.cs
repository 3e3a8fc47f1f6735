using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using Xunit;

namespace Game.Tests
{
	/// <summary>A retained command holds the rest of an InSequence binding until it is released.</summary>
	public class FrameworkTests
	{
		private static List<string> ran = new List<string>();
		private static EventCommand held;

		private class HoldingCommand : EventCommand
		{
			public override void Execute()
			{
				ran.Add("hold");
				Retain();
				held = this;
			}
		}

		private class NextCommand : EventCommand
		{
			public override void Execute()
			{
				ran.Add("next");
			}
		}

		private class SequenceContext : MVCSContext
		{
			public SequenceContext(MonoBehaviour view) : base(view, true)
			{
			}

			protected override void mapBindings()
			{
				commandBinder.Bind(ContextEvent.START).To<HoldingCommand>().To<NextCommand>().InSequence();
			}
		}

		private class SequenceRoot : ContextView
		{
			void Awake()
			{
				context = new SequenceContext(this);
				context.Start();
			}
		}

		[Fact]
		public void ARetainedCommandHoldsItsSequenceUntilReleased()
		{
			Boot.Start();
			ran.Clear();

			new GameObject("root").AddComponent<SequenceRoot>();

			Assert.Equal(new[] { "hold" }, ran);
			held.Release();
			Assert.Equal(new[] { "hold", "next" }, ran);
		}
	}
}
