using System.Collections.Generic;
using CyneTor.AiModule;
using CyneTor.AiScripts.PostInitController;
using CyneTor.Context;
using CyneTor.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using RenleTia;
using RenleTia.Context;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    /// <summary>The sandbox with the battle extension's order controllers.</summary>
    public class OrderSandboxContextProxy : AbstractContextProxy
    {
        public class OrderSandboxContext : StandaloneContextProxy.StandaloneContext
        {
            public override void Bind()
            {
                base.Bind();
                BindController<OrdersInitializationController>(InitializationEvent.INIT_ORDERS);
                BindController<ChangeOrderStateController>(OrderStateEvent.CHANGE_STATE);
            }
        }

        public override AbstractContext CreateContext()
        {
            return new OrderSandboxContext();
        }
    }

    /// <summary>Orders: their state changes tag the order supervisor, whose archetype moves them on.</summary>
    public class OrderTests : BattleTest
    {
        [Fact]
        public void AnOrdersStateChangesAddItsOrderTagsAndTheSupervisorMovesItToSplashThenCooldown()
        {
            StartSandbox<OrderSandboxContextProxy>();
            CreateEnvironment();
            current.dispatcher.Dispatch(new InitializationEvent(InitializationEvent.INIT_ORDERS));
            OrdersModel orders = Model<OrdersModel>();
            orders.SetOrdersSelection(new uint[] { 7001, 7002 });

            var supervisor = new GameObject("OrderSupervisor");
            supervisor.SetActive(false);
            AgentController controller = supervisor.AddComponent<AgentController>();
            controller.modules = AgentController.ModulesEnum.Blackboard | AgentController.ModulesEnum.Archetype;
            controller.tagCard.archetype = "Archetype/Supervisor/OrderSupervisorArchetype";
            supervisor.AddComponent<OrderSupervisorPostAgentCreationController>();
            supervisor.SetActive(true);
            EngineLoop.Step();
            ArchetypeModule archetype = controller.agent.GetModule<ArchetypeModule>();
            var tags = new List<string>();
            foreach (string tag in new[] { "ORDER_INIT_HOLD", "ORDER_START_HOLD", "ORDER_RUNNING_HOLD", "ORDER_STOP_HOLD" }) archetype.BindTagAdded(tag, m => tags.Add(tag));
            var states = new List<OrderStateEnum>();
            controller.agent.GetModule<OrderModule>().orderStateChanged.Bind((config, state) => states.Add(state));

            current.dispatcher.Dispatch(new OrderStateEvent(OrderStateEvent.CHANGE_STATE, 0, OrderStateEnum.INIT));
            RunSeconds(0.5f);
            Assert.Equal(new List<OrderStateEnum> { OrderStateEnum.INIT, OrderStateEnum.SPLASH }, states);
            Assert.False(archetype.HasTag("ORDER_INIT_HOLD"));

            current.dispatcher.Dispatch(new OrderStateEvent(OrderStateEvent.CHANGE_STATE, 0, OrderStateEnum.ACTIVE));
            Assert.True(archetype.HasTag("ORDER_RUNNING_HOLD"));
            current.dispatcher.Dispatch(new OrderStateEvent(OrderStateEvent.CHANGE_STATE, 0, OrderStateEnum.NONE));
            RunSeconds(0.5f);
            Assert.Equal(new List<string> { "ORDER_INIT_HOLD", "ORDER_START_HOLD", "ORDER_RUNNING_HOLD", "ORDER_STOP_HOLD" }, tags);
            Assert.Equal(OrderStateEnum.COOLDOWN, orders.GetOrderState(0));
            Assert.False(archetype.HasTag("ORDER_RUNNING_HOLD") || archetype.HasTag("ORDER_STOP_HOLD"));
        }
    }
}
