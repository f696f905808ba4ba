/*
 * Carries method calls, property changes and collection changes between components as events.
 * EvtMethodCaller serializes a target id with a method name and arguments, or with a property name
 * and value, into named child nodes of an event, then fires or sends it through the environment's
 * event manager. On the receiving side, ProcessEvent, DoCall and DoSetProperty read the same nodes
 * back, find the target through a caller-supplied locator and apply the change by reflection.
 * Replies to ResultMethod arrive as a MethodReturnProtocol serialized into the reply event's root.
 * Incoming events reach the caller through a DelegateEventReceiver, which connects on the first
 * Subscribe and hands each event to a delegate.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using Solrovan.Serialization;
using Solrovan.Events;
using Solrovan.Sys;
using D23Common;
using D3.Core;

namespace Solrovan.Plugins
{
  // -------------------------------------------------------------------------
  // отвлечемся на минуту для изучения DelegateEventReceiver
  // каждый раз создавать IEventEndPoint для приема одного события слишком тяжело
  // потому сделаем класс, который может принять делегат и получать по нему события
  public class DelegateEventReceiver : IEventEndPoint
  {
    /// <summary>
    /// Address of this endpoint, returned by EventEndPointName and used by EvtMethodCaller as the
    /// Sender of the events it builds.
    /// </summary>
    string ModuleName;
    /// <summary>
    /// Thread name passed to the event manager's Connect when the connection is first made.
    /// </summary>
    string NotifyThreadName;
    /// <summary>
    /// Receives every incoming event, since OnAcceptEvent accepts them all.
    /// </summary>
    OnEventDelegate eventDelegate;
    /// <summary>
    /// Null until the first Subscribe. Disconnect sets it back to null, so a later Subscribe
    /// connects again.
    /// </summary>
    IEventServerConnection Connection;

    // -------------------------------------------------------------------------
    public DelegateEventReceiver(OnEventDelegate event_delegate, string module_name = null, string notify_thread = null)
    {
      NotifyThreadName = notify_thread ?? "DelegateEventReceiver";
      // Without a module name, an address of "DER:" followed by a new GUID is generated, so
      // generated addresses do not repeat.
      ModuleName = module_name ?? "DER:" + Guid.NewGuid();
      eventDelegate = event_delegate;
      // The generated default is never empty, so this check fails only when an empty string is
      // passed explicitly.
      if(string.IsNullOrEmpty(ModuleName))
        throw new DigiException("Module address should by specified");
      if(eventDelegate == null)
        throw new DigiException("Delegate should by specified");
    }

    /// <summary>
    /// Адрес приемника
    /// </summary>
    public string EventEndPointName
    {
      get { return ModuleName; }
    }

    /// <summary>
    /// принимать ли данное событие?
    /// </summary>
    /// <param name="evt"></param>
    /// <returns></returns>
    public bool OnAcceptEvent(IEvent evt)
    {
      // Every event is accepted; any filtering is left to the delegate.
      return true;
    }

    /// <summary>
    /// входящее событие для данного адреса 
    /// </summary>
    /// <param name="incoming"></param>
    /// <returns></returns>
    public IEvent OnEvent(IEvent incoming)
    {
      // The delegate's return value is handed back as the reply to the incoming event.
      return eventDelegate(incoming);
    }

    /// <summary>
    /// подписаться на событие
    /// </summary>
    /// <param name="evt"></param>
    /// <param name="receiver"></param>
    /// <param name="sender"></param>
    /// <param name="host"></param>
    public void Subscribe(string evt, string receiver, string sender, string host)
    {
      // Connects on the first subscription and reuses the connection afterwards; each call adds
      // one more subscription on it.
      if(Connection == null)
        Connection = D23Environment.EventManagerImpl.Connect(this, NotifyThreadName);

      Connection.Subscribe(evt, receiver, sender, host);
    }

    /// <summary>
    /// подключен ли
    /// </summary>
    public bool CheckConnection
    {
      get
      {
        // False before the first Subscribe and after Disconnect.
        return Connection != null && Connection.Connected;
      }
    }

    /// <summary>
    /// разорвать соединение
    /// </summary>
    public void Disconnect()
    {
      if(Connection != null)
      {
        Connection.Disconnect();
        // Clearing the field lets the next Subscribe open a fresh connection.
        Connection = null;
      }
    }
  }

  // -------------------------------------------------------------------------
  public class EvtMethodCaller
  {
    /// <summary>
    /// Type of every event built by createEvent. Notify events append ":" and the instance id, and
    /// replies replace it.
    /// </summary>
    public const string EvtName = "evt_method_protocol";
    public const string NameNotify = "NOTIFY";
    /// <summary>
    /// The node names below are shared by the writing methods and by DoCall, DoSetProperty and
    /// ProcessEvent. Renaming one on only one side makes the reader miss the node.
    /// </summary>
    public const string NameCalle = "callee";
    public const string NameProperty = "property";
    public const string NameArgs = "args";

    /// <summary>
    /// Shared empty argument array, used when a call event has no args node.
    /// </summary>
    static object[] noArgs = new object[0];

    /// <summary>
    /// _Sync guards only the lazy creation of the serializer. _SyncKnownTypes guards additions of
    /// known types.
    /// </summary>
    object _Sync = new object();
    object _SyncKnownTypes = new object();
    VCSerializer _Serializer;
    DelegateEventReceiver _eventReceiver;

    // -------------------------------------------------------------------------
    VCSerializer Serializer
    {
      get
      {
        // Creating the serializer under the lock gives every thread the same instance, even on
        // concurrent first use.
        using(var locker = new DbgLock(_Sync))
        {
          if(_Serializer == null)
            _Serializer = new VCSerializer();
          return _Serializer;
        }
      }
    }

    // -------------------------------------------------------------------------
    public bool AutomaticallyAddKnownTypes = true;

    // -------------------------------------------------------------------------
    public EvtMethodCaller()
    {
      // Reaching the Serializer getter here also creates the serializer, so it exists once
      // construction ends.
      AddKnownType(typeof(MethodReturnProtocol));
      AddKnownType(typeof(PropertyIdentityProtocol));
      AddKnownType(typeof(NotifyCollectionChangedAction));
    }

    // -------------------------------------------------------------------------
    public EvtMethodCaller(string receiver, string notify_thread_name = null) : this()
    {
      // The chained parameterless constructor runs first, so these known types are registered
      // before the receiver exists. The receiver gets the given address.
      _eventReceiver = new DelegateEventReceiver(OnEvent, receiver, notify_thread_name);
    }

    // -------------------------------------------------------------------------
    private DelegateEventReceiver eventReceiver
    {
      get
      {
        // When no address was given to the constructor, the receiver is created on first use with
        // a generated "DER:" address.
        if(_eventReceiver == null)
          _eventReceiver = new DelegateEventReceiver(OnEvent);
        return _eventReceiver;
      }
    }

    // -------------------------------------------------------------------------
    public OnEventDelegate ExtEvtHandler;

    // -------------------------------------------------------------------------
    public bool CheckConnection
    {
      // Reading this creates the receiver if needed but does not connect it; it stays false until
      // Subscribe.
      get { return eventReceiver != null && eventReceiver.CheckConnection; }
    }

    // -------------------------------------------------------------------------
    IEvent OnEvent(IEvent incoming)
    {
      // Incoming events go to ExtEvtHandler and its result is the reply. Without a handler the
      // reply is null.
      if(ExtEvtHandler != null)
        return ExtEvtHandler(incoming);
      return null;
    }

    // -------------------------------------------------------------------------
    public void AddKnownType(Type type)
    {
      // Every type added through these methods passes through the same lock.
      using(var locker = new DbgLock(_SyncKnownTypes))
        Serializer.AddKnownType(type);
    }
    // -------------------------------------------------------------------------
    public void AddKnownTypes(IEnumerable<Type> types)
    {
      using(var locker = new DbgLock(_SyncKnownTypes))
        Serializer.AddKnownTypes(types);
    }

    // -------------------------------------------------------------------------
    public IEnumerable<Type> KnowTypes
    {
      get
      {
        return Serializer.KnownTypes;
      }
    }

    // -------------------------------------------------------------------------
    IEvent createEvent(string sender, string receiver)
    {
      // Type starts as EvtName; ReturnEvent and notifyEvent change it afterwards.
      IEvent evt = D23Environment.EventManagerImpl.CreateDigiEvent();
      evt.Receiver = receiver;
      evt.Sender = sender;
      evt.Type = EvtName;
      return evt;
    }
    // -------------------------------------------------------------------------
    public IEvent ReturnEvent(string sender, string receiver, object ret)
    {
      IEvent evt = createEvent(sender, receiver);
      // A reply carries its result in the event root rather than in a child node; see
      // PrepareReturn.
      evt.Type = "evt_retrun_protocol";
      PrepareReturn(evt, ret);
      return evt;
    }

    // -------------------------------------------------------------------------
    IEvent notifyEvent(string notify_source, string notify_object)
    {
      var evt = createEvent(notify_source, NameNotify);
      // With instance "lamp1" the Type becomes "evt_method_protocol:lamp1", and the receiver is
      // NOTIFY.
      evt.Type += ":" + notify_object;
      return evt;
    }

    // -------------------------------------------------------------------------
    public void VoidMethod(string receiver, string instance, string method_name, params object[] args)
    {
      // Fire-and-forget: the event is fired and no reply is awaited. The Sender is this caller's
      // receiver address.
      IEvent evt = createEvent(eventReceiver.EventEndPointName, receiver);
      CreateMethodCall(evt, instance, method_name, args);
      D23Environment.EventManagerImpl.FireEvent(evt);
    }
    // -------------------------------------------------------------------------
    public object ResultMethod(string receiver, string instance, string method_name, params object[] args)
    {
      IEvent evt = createEvent(eventReceiver.EventEndPointName, receiver);
      CreateMethodCall(evt, instance, method_name, args);
      // SendEvent returns the reply event. A missing reply is logged and gives null, the same
      // value as a remote method that returned null.
      IEvent ret = D23Environment.EventManagerImpl.SendEvent(evt);

      if(ret == null)
      {
        DebugLog.DoDbgLog("ERR_MSG", "No replay for event", evt.Type, EVT_LOG_TYPE.EVT_ERR);
        return null;
      }

      try
      {
        // Reads the result from the reply's root, matching PrepareReturn. A failure is logged and
        // null is returned instead of throwing.
        var ret_obj = Serializer.Deserialize<MethodReturnProtocol>( ret);
        return ret_obj.MethodResult;
      }
      catch(Exception e)
      {
        DigiException.AssertAndLog("Can't get result", e);
        return null;
      }
    }
    // -------------------------------------------------------------------------
    public void Notify(string sender, string instance, string method_name, params object[] args)
    {
      // Unlike VoidMethod, the sender is passed in. The event is addressed to NOTIFY and its Type
      // carries the instance id.
      IEvent evt = notifyEvent(sender, instance);
      CreateMethodCall(evt, instance, method_name, args);
      D23Environment.EventManagerImpl.FireEvent(evt);
    }


    // -------------------------------------------------------------------------
    void CreateMethodCall(IValueContainer root, string instance, string method_name, params object[] args)
    {
      // A null instance is written as an empty string, and that is the id the locator will
      // receive.
      var callee = new MethodIdentityProtocol()
      {
        InstanceId = instance ?? string.Empty,
        MethodName = method_name
      };

      Serializer.Serialize(callee, root.CreateNode(NameCalle));

      // Calling with no arguments gives an empty array, not null, so an args node with an empty
      // list is still written. Only an explicit null omits it; both cases reach DoCall as zero
      // arguments.
      if(args != null)
      {
        var argc = new MethodArgsProtocol()
        {
          Args = new List<object>(args)
        };

        Serializer.Serialize(argc, root.CreateNode(NameArgs));
      }
    }

    // -------------------------------------------------------------------------
    void CreateChangeProperty(IValueContainer root, string instance, string property_name, object new_value)
    {
      // The value itself travels in NewValue. DoSetProperty assigns it when the event has no args
      // node.
      var ch_prop = new PropertyIdentityProtocol()
      {
        InstanceId = instance,
        PropertyName = property_name,
        NewValue = new_value
      };

      Serializer.Serialize(ch_prop, root.CreateNode(NameProperty));
    }
    // -------------------------------------------------------------------------
    void CreateChangeCollection(IValueContainer root, string instance, string property_name,
      System.Collections.Specialized.NotifyCollectionChangedAction action, params object[] new_value)
    {
      // For collections, NewValue holds the NotifyCollectionChangedAction instead of a value.
      // DoSetProperty reads it to choose between Add and Remove.
      var ch_prop = new PropertyIdentityProtocol()
      {
        InstanceId = instance,
        PropertyName = property_name,
        NewValue = action
      };

      Serializer.Serialize(ch_prop, root.CreateNode(NameProperty));

      if(new_value != null && new_value.Length > 0)
      {
        var args = new MethodArgsProtocol()
        {
          Args = new List<object>()
        };

        // Each element of new_value is cast to IEnumerable and its items are flattened into one
        // list. OnCollectionChanged passes one IList, which params wraps as a single element, so
        // items [a, b] become Args [a, b].
        foreach(System.Collections.IEnumerable items in new_value)
        {
          foreach(var item in items)
          {
            args.Args.Add(item);
          }
        }

        Serializer.Serialize(args, root.CreateNode(NameArgs));
      }
    }


    // -------------------------------------------------------------------------
    void PrepareReturn(IValueContainer root, object ret)
    {
      // Serialized straight into root, which is why ResultMethod deserializes the reply event
      // itself.
      var return_call = new MethodReturnProtocol();
      return_call.MethodResult = ret;

      // Registers the result's runtime type so the serializer can write it.
      if(ret != null && AutomaticallyAddKnownTypes)
        Serializer.AddKnownType(ret.GetType());

      Serializer.Serialize(return_call, root);
    }


    // -------------------------------------------------------------------------
    public object DoCall(IValueContainer root, Func<string, object> locator)
    {
      try
      {
        // Steps: read the callee node, locate the instance, gather known types, find the method,
        // read the arguments, invoke.
        var callNode = root.FindNode(NameCalle);

        if(callNode == null)
          throw new DigiException("No callee container");
        
        var callee = (MethodIdentityProtocol)Serializer.Deserialize(callNode, typeof(MethodIdentityProtocol));

        // The locator maps the instance id to a live object; a null result stops the call.
        var instance = locator(callee.InstanceId);
        if(instance == null)
          throw new DigiException(string.Format("Can't locate instance with name {0} for method {1}", callee.InstanceId, callee.MethodName));

        // Types named by the target are registered before its arguments are deserialized.
        var known_provider = instance as IKnownTypeSource;
        if(known_provider != null)
          AddKnownTypes(known_provider.KnownTypes);

        // Looks up the method by name only, among public and non-public instance methods. An
        // overloaded name makes reflection throw AmbiguousMatchException, which is logged and
        // rethrown below.
        System.Reflection.MethodInfo found = instance.GetType().GetMethod(callee.MethodName, 
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

        if(found == null)
          throw new DigiException(string.Format("Can't locate method {1}  of instance {0}", callee.InstanceId, callee.MethodName));

        var argNode = root.FindNode(NameArgs);
        object[] args = noArgs;
        if(argNode != null)
        {
          if(AutomaticallyAddKnownTypes)
          {
            // Adds the KnownTypeAttribute types declared on the target's own class; inherited
            // attributes are not read.
            IEnumerable<Type> inst_types = from o in instance.GetType().GetCustomAttributes(typeof(KnownTypeAttribute), false).Cast<KnownTypeAttribute>()
                                           select o.Type;


            AddKnownTypes(inst_types);
          }
          var argc = (MethodArgsProtocol)Serializer.Deserialize(argNode, typeof(MethodArgsProtocol));
          // Arguments are passed by position, in the order the sender gave them.
          args = argc.Args.ToArray();
        }

        // An exception thrown by the target method arrives wrapped in TargetInvocationException.
        object ret = found.Invoke(instance, args);
        return ret;
      }
      catch(Exception e)
      {
        // Every failure is logged and then rethrown to the caller.
        DigiException.AssertAndLog("Method call failed", e);
        throw;
      }
    }

    // -------------------------------------------------------------------------
    public IEvent DoRetCall(IValueContainer root, Func<string, object> locator)
    {
      // Builds the reply for a ResultMethod request. A null result is still wrapped, so the caller
      // gets null back rather than a missing reply.
      var ret = DoCall(root, locator);
      if(ret != null && AutomaticallyAddKnownTypes)
        AddKnownType(ret.GetType());
      // Sender and receiver are left empty on the reply.
      return ReturnEvent("", "", ret);
    }
    // -------------------------------------------------------------------------
    public void DoSetProperty(IValueContainer root, Func<string, object> locator)
    {
      try
      {
        // Same lookup sequence as DoCall, but using the property node.
        var callNode = root.FindNode(NameProperty);

        if(callNode == null)
          throw new DigiException("No callee container");

        var changeProperty = (PropertyIdentityProtocol)Serializer.Deserialize(callNode, typeof(PropertyIdentityProtocol));

        var instance = locator(changeProperty.InstanceId);
        if(instance == null)
          throw new DigiException(string.Format("Can't locate instance with name {0} with property {1}", changeProperty.InstanceId, changeProperty.PropertyName));


        var known_provider = instance as IKnownTypeSource;
        if(known_provider != null)
          AddKnownTypes(known_provider.KnownTypes);


        // Public and non-public instance properties are both searched.
        PropertyInfo found = instance.GetType().GetProperty(changeProperty.PropertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if(found == null)
          throw new DigiException(string.Format("Can't locate property {1}  of instance {0}", changeProperty.InstanceId, changeProperty.PropertyName));



        // An args node marks a collection change; without one, the value in NewValue is assigned
        // directly.
        var argNode = root.FindNode(NameArgs);
        if(argNode != null)
        {
          // Here the attribute types are added whether or not AutomaticallyAddKnownTypes is set.
          IEnumerable<Type> inst_types = from o in instance.GetType().GetCustomAttributes(typeof(KnownTypeAttribute), false).Cast<KnownTypeAttribute>()
                                         select o.Type;


          AddKnownTypes(inst_types);

          var argc = (MethodArgsProtocol)Serializer.Deserialize(argNode, typeof(MethodArgsProtocol));
          object[] args = (object[])argc.Args.ToArray();

          // Null when NewValue is not a NotifyCollectionChangedAction; in that case "Add" is
          // chosen.
          var action = changeProperty.NewValue as NotifyCollectionChangedAction?;
          var propValue = found.GetValue(instance);
          // The method is found by name on the collection's runtime type: "Remove" for Remove,
          // "Add" for every other action, including Replace and Reset. Each item is then passed
          // alone.
          var itemMetod = propValue.GetType().GetMethod(action == NotifyCollectionChangedAction.Remove ? "Remove" : "Add");

          // Move events change nothing here.
          if(action != NotifyCollectionChangedAction.Move)
            foreach(var new_item in args)
              itemMetod.Invoke(propValue, new object[] { new_item });
        }
        else
        {
          // A plain property change assigns the received value through the setter.
          found.SetValue(instance, changeProperty.NewValue);
        }
      }
      catch(Exception e)
      {
        // Failures are logged and swallowed here, unlike DoCall, which rethrows.
        DigiException.AssertAndLog("Set Property", e);
      }
    }
    // -------------------------------------------------------------------------
    public void ProcessEvent(IValueContainer root, Func<string, object> locator)
    {
      // A callee node takes precedence, and the call's result is discarded. An event with neither
      // node is ignored.
      if(root.FindNode(NameCalle) != null)
      {
        DoCall(root, locator);
        return;
      }
      if(root.FindNode(NameProperty) != null)
      {
        DoSetProperty(root, locator);
      }
    }

    // -------------------------------------------------------------------------
    public void Subscribe(string evt, string receiver, string sender, string host)
    {
      // The first subscription also opens the receiver's connection.
      eventReceiver.Subscribe(evt, receiver, sender, host);
    }
    // -------------------------------------------------------------------------
    public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      IEvent evt = createEvent(eventReceiver.EventEndPointName, NameNotify);
      var extended_args = e as PropertyChangedExtendedEventArgs;
      string iid;
      object newValue;
      // Extended args supply the instance id and value directly. Otherwise the sender must
      // implement IUnique, and the value is read by reflection from its public property named
      // e.PropertyName.
      if(extended_args != null)
      {
        iid = extended_args.InstanceID;
        newValue = extended_args.NewValue;
      }
      else
      {
        var unique = sender as IUnique;
        if(unique == null)
          throw new DigiException("Cast sender to IUnique was unsuccesfull");
        iid = unique.UID;
        newValue = sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
      }
      CreateChangeProperty(evt, iid, e.PropertyName, newValue);
      D23Environment.EventManagerImpl.FireEvent(evt);
    }
    // -------------------------------------------------------------------------
    public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only extended args carry the ids the receiver needs, so plain args are dropped.
      // TranslateToCollectionChangedExtended converts them.
      var extended_args = e as NotifyCollectionChangedExtendedEventArgs;
      if(extended_args == null)
        return;
      IEvent evt = createEvent(eventReceiver.EventEndPointName, NameNotify);
      // New and old items are each written into the same event, both tagged with the event's
      // action.
      if(e.NewItems != null)
        CreateChangeCollection(evt, extended_args.InstanceID, extended_args.PropertyName, extended_args.Action, e.NewItems);
      if(e.OldItems != null)
        CreateChangeCollection(evt, extended_args.InstanceID, extended_args.PropertyName, extended_args.Action, e.OldItems);
      D23Environment.EventManagerImpl.FireEvent(evt);
    }

    // -------------------------------------------------------------------------
    public virtual bool SetProperty<T>(ref T field, T new_value, string instance_id, [System.Runtime.CompilerServices.CallerMemberName] string property_name = null)
    {
      // An unchanged value returns false and sends nothing. With field 5 and new_value 7, field
      // becomes 7 and a change for the calling property's name is fired.
      if(EqualityComparer<T>.Default.Equals(field, new_value)) 
        return false;
      field = new_value;
      // Extended args are used, so OnPropertyChanged takes the instance id from instance_id and
      // does not need this to be IUnique.
      OnPropertyChanged(this,
                        new PropertyChangedExtendedEventArgs(property_name, instance_id, new_value));
      return true;
    }

    // -------------------------------------------------------------------------
    public NotifyCollectionChangedExtendedEventArgs TranslateToCollectionChangedExtended
      (NotifyCollectionChangedEventArgs e,
      string instance_id, string property_name)
    {
      NotifyCollectionChangedExtendedEventArgs args = null;

      // Picks the base constructor matching each action, keeping the item lists and indexes of the
      // original args.
      if(e.Action == NotifyCollectionChangedAction.Remove)
      {
        if(e.OldItems != null)
          args = new NotifyCollectionChangedExtendedEventArgs(
                        e.Action,
                        e.OldItems,
                        e.OldStartingIndex,
                        instance_id,
                        property_name);
      }
      else if(e.Action == NotifyCollectionChangedAction.Add)
      {
        if(e.NewItems != null)
          args = new NotifyCollectionChangedExtendedEventArgs(
                        e.Action,
                        e.NewItems,
                        e.NewStartingIndex,
                        instance_id,
                        property_name);
      }
      else if(e.Action == NotifyCollectionChangedAction.Replace)
      {
        if(e.OldItems != null && e.NewItems != null)
          args = new NotifyCollectionChangedExtendedEventArgs(
                        e.Action,
                        e.OldItems,
                        e.NewItems,
                        e.NewStartingIndex,
                        instance_id,
                        property_name);
      }
      else if(e.Action == NotifyCollectionChangedAction.Move)
      {
        // For Move, the new and old indexes are both carried over with the moved items.
        if(e.NewItems != null)
          args = new NotifyCollectionChangedExtendedEventArgs(
                        e.Action,
                        e.NewItems,
                        e.NewStartingIndex,
                        e.OldStartingIndex,
                        instance_id,
                        property_name);
      }
      // Used for Reset, or when the item lists an action needs are missing; only the action and
      // the ids are kept.
      if(args == null)
        args = new NotifyCollectionChangedExtendedEventArgs(e.Action, instance_id, property_name);
      return args;
    }

    // -------------------------------------------------------------------------
    public void Disconnect()
    {
      // Uses the field rather than eventReceiver, so no receiver is created just to disconnect it.
      if(_eventReceiver != null)
        _eventReceiver.Disconnect();
    }

    // -------------------------------------------------------------------------
    public void Shutdown()
    {
      // Same as Disconnect.
      if(_eventReceiver != null)
        _eventReceiver.Disconnect();
    }
  }

  // -------------------------------------------------------------------------
  public class NotifyCollectionChangedExtendedEventArgs:
                                          NotifyCollectionChangedEventArgs
    {
    /// <summary>
    /// гигантский костылище для подходу к полю и id полю
    /// </summary>
    public string PropertyName;
    /// <summary>
    /// Identify the object and the property that owns the changed collection; OnCollectionChanged
    /// writes both into the notify event.
    /// </summary>
    public string InstanceID;

    #region Конструкторы
    /// <summary>
    /// Reset
    /// </summary>
    /// <param name="action"></param>
    /// <param name="instance_id"></param>
    /// <param name="property_name"></param>
    public NotifyCollectionChangedExtendedEventArgs(NotifyCollectionChangedAction action,
                                                    string instance_id, string property_name) 
      : base(action)
    {
      // The action-only base form, used for Reset.
      InstanceID = instance_id;
      PropertyName = property_name;
    }
    /// <summary>
    /// add remove
    /// </summary>
    /// <param name="action"></param>
    /// <param name="changedItems"></param>
    /// <param name="startingIndex"></param>
    /// <param name="instance_id"></param>
    /// <param name="property_name"></param>
    public NotifyCollectionChangedExtendedEventArgs(NotifyCollectionChangedAction action, System.Collections.IList changedItems, 
                                                    int startingIndex,
                                                    string instance_id, string property_name) 
                                                    : base(action, changedItems, startingIndex)
    {
      // One list of changed items and its starting index, for Add and Remove.
      InstanceID = instance_id;
      PropertyName = property_name;
    }
    /// <summary>
    /// Move
    /// </summary>
    /// <param name="action"></param>
    /// <param name="item"></param>
    /// <param name="index"></param>
    /// <param name="oldIndex"></param>
    /// <param name="instance_id"></param>
    /// <param name="property_name"></param>
    public NotifyCollectionChangedExtendedEventArgs(
                                                    NotifyCollectionChangedAction action, System.Collections.IList item,
                                                    int index, int oldIndex,
                                                    string instance_id, string property_name) 
                                                    : base
                                                    (action, item, index, oldIndex)
    {
      // The moved items with their new and old positions.
      InstanceID = instance_id;
      PropertyName = property_name;
    }
    /// <summary>
    /// Замена
    /// </summary>
    /// <param name="action"></param>
    /// <param name="oldItem"></param>
    /// <param name="newItem"></param>
    /// <param name="index"></param>
    /// <param name="instance_id"></param>
    /// <param name="property_name"></param>
    public NotifyCollectionChangedExtendedEventArgs(
                                                    NotifyCollectionChangedAction action, System.Collections.IList oldItem,
                                                    System.Collections.IList newItem, 
                                                    int index,
                                                    string instance_id, string property_name) 
                                                    : base
                                                    (action, newItem, oldItem, index)
    {
      // Parameters come old list first, but the base constructor takes the new list first, so the
      // two are swapped here.
      InstanceID = instance_id;
      PropertyName = property_name;
    }
    #endregion
  }
}
