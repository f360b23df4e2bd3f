// Stand-in for Rewired's ControllerMap, ActionElementMap and ControllerMapSaveData (Rewired input library: one controller's bindings in one map category, to and from XML).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Rewired
{
    /// <summary>The bindings of one controller in one map category; only enabled maps feed the player's actions.</summary>
    public sealed class ControllerMap
    {
        internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

        internal ControllerMap(Controller controller, int categoryId, int layoutId, bool enabled)
        {
            this.controller = controller;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
            this.enabled = enabled;
        }

        public Controller controller { get; }
        public bool enabled { get; set; }
        internal int categoryId { get; }
        internal int layoutId { get; }

        internal ActionElementMap Add(int actionId, int elementIdentifierId, ControllerElementType elementType, Pole axisContribution, AxisRange axisRange)
        {
            var aem = new ActionElementMap(this, actionId, elementType, axisContribution, axisRange) { elementIdentifierId = elementIdentifierId };
            elementMaps.Add(aem);
            return aem;
        }

        /// <summary>The map as XML: its category, layout and enabled state, and each binding (action id, element type, element
        /// identifier id, which for the keyboard is the KeyCode value, axis contribution and axis range).</summary>
        public string ToXmlString()
        {
            return new XElement("ControllerMap",
                new XAttribute("controllerType", controller.type),
                new XAttribute("categoryId", categoryId),
                new XAttribute("layoutId", layoutId),
                new XAttribute("enabled", enabled),
                elementMaps.Select(a => new XElement("ActionElementMap",
                    new XAttribute("actionId", a.actionId),
                    new XAttribute("elementType", a.elementType),
                    new XAttribute("elementIdentifierId", a.elementIdentifierId),
                    new XAttribute("axisContribution", a.axisContribution),
                    new XAttribute("axisRange", a.axisRange)))).ToString();
        }

        internal static ControllerMap FromXml(Controller controller, string xml)
        {
            XElement root = XElement.Parse(xml);
            var map = new ControllerMap(controller, (int)root.Attribute("categoryId"), (int)root.Attribute("layoutId"), (bool)root.Attribute("enabled"));
            foreach (XElement a in root.Elements("ActionElementMap"))
            {
                map.Add((int)a.Attribute("actionId"), (int)a.Attribute("elementIdentifierId"),
                    Enum.Parse<ControllerElementType>((string)a.Attribute("elementType")),
                    Enum.Parse<Pole>((string)a.Attribute("axisContribution")),
                    Enum.Parse<AxisRange>((string)a.Attribute("axisRange")));
            }
            return map;
        }
    }

    /// <summary>One binding: an element of the map's controller driving an action. Setting elementIdentifierId rebinds it
    /// (-1 unbinds it; it then reads "None").</summary>
    public sealed class ActionElementMap
    {
        private int elementId = -1;

        internal ActionElementMap(ControllerMap controllerMap, int actionId, ControllerElementType elementType, Pole axisContribution, AxisRange axisRange)
        {
            this.controllerMap = controllerMap;
            this.actionId = actionId;
            this.elementType = elementType;
            this.axisContribution = axisContribution;
            this.axisRange = axisRange;
        }

        public ControllerMap controllerMap { get; }
        internal int actionId { get; }

        /// <summary>The type of the bound element; an unbound map keeps the type of its last element.</summary>
        public ControllerElementType elementType { get; private set; }
        public Pole axisContribution { get; internal set; }
        internal AxisRange axisRange { get; set; }

        public int elementIdentifierId
        {
            get => elementId;
            set
            {
                elementId = value;
                ControllerElementIdentifier e = element;
                if (e != null) elementType = e.elementType;
            }
        }

        public string elementIdentifierName => element?.name ?? "None";

        internal ControllerElementIdentifier element => elementId < 0 ? null : controllerMap.controller.GetElementIdentifierById(elementId);

        /// <summary>What this binding adds to its action now: ±1 for a held button, the (ranged) axis value for an axis.</summary>
        internal float Value()
        {
            float v = controllerMap.controller.Value(elementId);
            if (elementType == ControllerElementType.Axis)
                v = axisRange == AxisRange.Positive ? Math.Max(v, 0f) : axisRange == AxisRange.Negative ? Math.Max(-v, 0f) : v;
            return axisContribution == Pole.Negative ? -v : v;
        }
    }

    /// <summary>A map with the hardware identifier of its controller, for saving.</summary>
    public sealed class ControllerMapSaveData
    {
        internal ControllerMapSaveData(ControllerMap map)
        {
            this.map = map;
            controllerHardwareIdentifier = map.controller.hardwareIdentifier;
        }

        public ControllerMap map { get; }
        public string controllerHardwareIdentifier { get; }
    }
}
