// Stand-in for the Xamarin.Forms.GoogleMaps.Bindings package (not served here): the four
// behaviours that SignupShopAddressDetailsPage.xaml puts on its map. Each takes the map's
// BindingContext, so that its bindings resolve against the page's view model.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Xamarin.Forms.GoogleMaps.Bindings
{
    public abstract class MapBehavior : Behavior<Map>
    {
        protected Map Map { get; private set; }

        protected override void OnAttachedTo(Map map)
        {
            base.OnAttachedTo(map);
            Map = map;
            BindingContext = map.BindingContext;
            map.BindingContextChanged += OnMapBindingContextChanged;
        }

        protected override void OnDetachingFrom(Map map)
        {
            map.BindingContextChanged -= OnMapBindingContextChanged;
            base.OnDetachingFrom(map);
        }

        void OnMapBindingContextChanged(object sender, EventArgs e) => BindingContext = Map.BindingContext;
    }

    public class UpdateRegionBehavior : MapBehavior
    {
        public static readonly BindableProperty RegionProperty = BindableProperty.Create(nameof(Region), typeof(MapSpan),
            typeof(UpdateRegionBehavior), propertyChanged: (b, o, n) => ((UpdateRegionBehavior)b).Update());

        public MapSpan Region
        {
            get => (MapSpan)GetValue(RegionProperty);
            set => SetValue(RegionProperty, value);
        }

        public bool Animated { get; set; }

        protected override void OnAttachedTo(Map map)
        {
            base.OnAttachedTo(map);
            Update();
        }

        void Update()
        {
            if (Map != null && Region != null)
                Map.MoveToRegion(Region, Animated);
        }
    }

    /// <summary>
    /// In this stub, Value is bound from the view model to the map: the pins in the bound
    /// collection are copied into Map.Pins when the behaviour attaches, when Value changes, and on
    /// every change to the collection. The package's BindingPinsBehavior instead hands the map's
    /// own Pins collection out to the view model through Value.
    /// </summary>
    public class BindingPinsBehavior : MapBehavior
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(ObservableCollection<Pin>),
            typeof(BindingPinsBehavior), propertyChanged: (b, o, n) => ((BindingPinsBehavior)b).OnValueChanged((ObservableCollection<Pin>)o));

        public ObservableCollection<Pin> Value
        {
            get => (ObservableCollection<Pin>)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected override void OnAttachedTo(Map map)
        {
            base.OnAttachedTo(map);
            Copy(null, null);
        }

        void OnValueChanged(ObservableCollection<Pin> old)
        {
            if (old != null)
                old.CollectionChanged -= Copy;
            if (Value != null)
                Value.CollectionChanged += Copy;
            Copy(null, null);
        }

        void Copy(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Map == null)
                return;
            Map.Pins.Clear();
            foreach (var pin in Value ?? new ObservableCollection<Pin>())
                Map.Pins.Add(pin);
        }
    }

    public abstract class CommandBehavior : MapBehavior
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CommandBehavior));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected void Execute(object parameter)
        {
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }

    /// <summary>Executes Command with the tapped Position.</summary>
    public class MapClickedToCommandBehavior : CommandBehavior
    {
        protected override void OnAttachedTo(Map map)
        {
            base.OnAttachedTo(map);
            map.MapClicked += OnMapClicked;
        }

        protected override void OnDetachingFrom(Map map)
        {
            map.MapClicked -= OnMapClicked;
            base.OnDetachingFrom(map);
        }

        void OnMapClicked(object sender, MapClickedEventArgs e) => Execute(e.Point);
    }

    /// <summary>Executes Command with the dragged Pin.</summary>
    public class PinDragEndToCommandBehavior : CommandBehavior
    {
        protected override void OnAttachedTo(Map map)
        {
            base.OnAttachedTo(map);
            map.PinDragEnd += OnPinDragEnd;
        }

        protected override void OnDetachingFrom(Map map)
        {
            map.PinDragEnd -= OnPinDragEnd;
            base.OnDetachingFrom(map);
        }

        void OnPinDragEnd(object sender, PinDragEventArgs e) => Execute(e.Pin);
    }
}
