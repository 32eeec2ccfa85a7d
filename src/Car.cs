using UnityEngine;

[System.Serializable]   //Wheels i- основной класс колеса машин
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
public class WheelSet  
{
	public Transform wheelgraphic; //посылаем объекты по движению колеса
	public Transform wheelaxle;
	public bool steered; //Bool:поворачиваемые, то есть крутятся на руле?
	public bool powered; //Bool-движется-ли по форме для движения самой машины 
	public WheelCollider wCollider {get; set;} //Колайдер колеса для использования других компонентов прослойки колеса

	public Quaternion originalRotation {get; set;} //изначальные настройки поворота
	public Quaternion originalBrakeRotation {get; set;} //изначальные настройки торможения
	public bool handbraked;	//колеса начинают тормозить во время торможения ручником
	public bool leftSide;// Использует ли позиция правые значения для настройки вращения колеса.
	public TrailRenderer skidMarks;// Использует ли позиция skidmarks при торможении
	public string debugInfo {get; set;} // Информация,выводимая для дебага
	public bool isHandbraking {get; set;} // Isn't it?	
}

/// <summary>
/// Класс для покатушек
/// </summary>
public class Car : MonoBehaviour
{
	public enum ControlType {Player, Opponent, Computer}

	// класс обязательных колес
	WheelSet[] wheels;
	
	//обязательные биты сборки
	public AntiRollBar[] antiRollBars; //антикрен у машины
	public Transform centerOfMass; //реальный центр тяжести
	
	//Отделка машины
	public float brakes = 100.0f; //тормоз
	public float handbrakes = 500.0f; //торможение ручником
	public float downpressFx = 0.5f; //силы прижима
	public float minSteer = 45.0f;  //минимальные повороты
	public float maxSteer = 10.0f; //максимальные повороты
	
	//Создание двигателя-просчет скоростей
float topSpeedInv; 
	public float topSpeed = 100.0f; //мкам.скорость
	public float WheelRadius = 0.32f; //Радиус колеса
	public float engineTorque = 400.0f; //крутящий момент двигателя
	public float maxRPM = 1000.0f; //кол-во оборотов максимальных в минуту
	public float MinRPM = 600.0f; //кол-во оборотов минимальных в минуту
	public float RPMLimit = 2000.0f; //ограничение оборотов в минуту
	public float[] gearRatio; //передаточное число
	public float[] engineRatio; //коэффициент оборотов
	private int currentGear = 0;	
float maxRPMinv;
float engineRPM;
float wheelRPM;

	//Настройки подвески
	public float springLength = 0.1f; //длина спринга
	public float springForce = 2200.0f; //Сила пружины
	public float damperForce = 50.0f;  //Сила демпфера
	
	//Касательная между колесом и поверхностью для колесных коллайдеров
	public float frontSlip = 0.98f;
	public float sideSlip = 0.1f;
	//Масса колеса — должна соответствовать моменту 
	public float WheelMass = 5.0f;
	
float steer;	//Поворот колеса
	public float steerAmount {get; set;}//Поворачиваемый колесами ответ
	public float currentSpeed {get; set;}//Ответ машины
	public Vector3 currentDirection {get; set;}//Куда смотрит машинка
	public bool isBraking {get; set;}//Едем или тормозим
	public float gasAmount {get; set;}//Ответ машиного мотора мы давим на датчик газа или тормоза
	
	Vector3 velForceDir;
	Vector3 deltaPos = Vector3.zero;
	
	int WheelsN;
	int MWheelsN;
	
	//GUI отображение на экране
	public GUIText uiSpeed;//Скорость машины
	public GUIText uiMotorRpm;//Скорость двигателя
	public ParticleSystem sandFX;//Sand kicked up by the wheels inside a SandZone
	string debugInfo;//Информация выводимые для дебага
float velDirDot;//Отклоняется ли от своего курса
	
	/// <summary>
	/// Fraction of top speed; depends on topSpeedInv, which is zero until Start runs.
	/// </summary>
	public float currentSpeedFactor {get {return currentSpeed * topSpeedInv;} set{}} //Процентное соотношение скорости машины
	
	[SerializeField]
	private ControlType controlTypeHolder = ControlType.Opponent; //Управление поведения машин
	public ControlType controlType
	{
		get
		{
			return this.controlTypeHolder;
		}
		set
		{
			this.controlTypeHolder = value;
			// Requires a CarAI on the same object; assigning without one throws.
			GetComponent<CarAI>().UpdateState();
		}
	}
	public bool playerCar
	{
		get
		{
			return (this.controlType == ControlType.Player); //Обьявление,что машина находится под управлением игрока
		}
		set
		{
			this.controlType = value ? ControlType.Player:ControlType.Opponent; //Тоже обьявление
		}
	}
	//Входные трансформации для передачи
	public Transform inputTransmitter {get; set;}
	
	void Start()
	{
		if(antiRollBars.Length > 0)
		{
			// Wheels come only from anti-roll bars, two per bar, left then right, so every wheel
			// must belong to a bar.
			wheels = new WheelSet[ antiRollBars.Length * 2 ];
			int counter = 0;
			foreach(AntiRollBar antiRoll in antiRollBars)
			{
				SetupWheel( antiRoll.wheelL );
				wheels[ counter++ ] = antiRoll.wheelL;
				SetupWheel( antiRoll.wheelR );
				wheels[ counter++ ] = antiRoll.wheelR;
			}
			
			WheelsN = wheels.Length;
		// MWheelsN is counted inside SetupWheel, so this check has to follow the setup loop.
		if(MWheelsN == 0) Debug.Log("No motor wheels assigned!"); //если колеса не движутся
			
			//Обнаружить дефекты и установление гонок в начальных показателях
			currentGear = 0;
			// Converts the marker's world position into the local space Unity expects for
			// centerOfMass.
			rigidbody.centerOfMass = transform.InverseTransformPoint( centerOfMass.position );
		}
		else
		{
			Debug.Log("No wheels assigned!");
		}
		
		velForceDir = transform.forward;
		
		topSpeedInv = 1.0f / topSpeed;
		maxRPMinv = 1.0f / maxRPM;
		
		steerAmount = gasAmount = currentSpeed = 0.0f;
		isBraking = false;
		
		GetComponent<CarAI>().UpdateState();	//Обновление до расчетов ИИ
	}
	
	void SetupWheel( WheelSet w )	//Первый шаг в описании класса колес прощетов скоростей
{
		
		w.originalRotation = w.wheelgraphic.rotation;
		w.originalBrakeRotation = w.wheelaxle.rotation;
		
		// A fresh collider object is made per wheel, placed at the graphic and oriented like the
		// axle.
		GameObject colliderObject = new GameObject("WheelC_" + w.wheelgraphic.name);
			colliderObject.transform.parent = transform;
		colliderObject.transform.position = w.wheelgraphic.position;
		colliderObject.transform.rotation = w.wheelaxle.rotation;
			
			w.wCollider = colliderObject.AddComponent<WheelCollider>();
			w.wCollider.suspensionDistance = springLength;
			JointSpring spring = w.wCollider.suspensionSpring;
			spring.spring = springForce;
			spring.damper = damperForce;
			w.wCollider.suspensionSpring = spring;
			
			WheelFrictionCurve curve; //Создание кривых трения между колесами как второй шаг
		curve = new WheelFrictionCurve();
		curve.asymptoteSlip = 2.0f;
		curve.asymptoteValue = 10000.0f;
		curve.extremumSlip = 1.0f;
		curve.extremumValue = 20000.0f;
		// One curve is shared: forward friction takes frontSlip stiffness, sideways friction takes
		// sideSlip.
		curve.stiffness = frontSlip;
			w.wCollider.forwardFriction = curve;
		curve.stiffness = sideSlip;
			w.wCollider.sidewaysFriction = curve;
			w.wCollider.mass = WheelMass;
			w.wCollider.radius = WheelRadius;
		if(w.powered) MWheelsN++;
		
		w.isHandbraking = false;
		
		// Reparents the graphic under the axle while keeping its world position, so steering the
		// axle swings the wheel.
		Vector3 wheelRelativePos = w.wheelaxle.InverseTransformPoint(w.wheelgraphic.position);
			w.wheelgraphic.parent = w.wheelaxle;
		w.wheelgraphic.localPosition = wheelRelativePos;//Чуствительное положение колеса по источнику
			
			if( w.skidMarks )
			w.skidMarks.time = 0.0f;   //Инициализация колеса как третий шаг
	}
	
	
	//исчисление произведенной скорости и киллометров скорости в час
	float kmPerH{get {return currentSpeed*3.6f;} set{}}
	void Update()
	{
		if(inputTransmitter && controlType == ControlType.Player ) //Получение в пользование у пользователя
		{
			// The transmitter's position carries input: y is gas, x is steer, and positive z means
			// braking.
			gasAmount = inputTransmitter.position.y;
			steerAmount = inputTransmitter.position.x;
			isBraking = (inputTransmitter.position.z > 0.0f);
		}
	}
	
	void FixedUpdate()
	{
		debugInfo = string.Empty;
		
		//первый шаг-подсчет скоростей
		if(rigidbody.isKinematic) return;
		
		currentSpeed = rigidbody.velocity.magnitude;
		currentDirection = rigidbody.velocity.normalized;
		
		deltaPos = transform.forward * currentSpeed * Time.deltaTime;
		
		// Clamped to 0..1: 1 when moving straight ahead, 0 when sideways or reversing.
		velDirDot = Mathf.Clamp01(Vector3.Dot(currentDirection, transform.forward));
		
		float handbrake = isBraking ? handbrakes : 0.0f;
		
		//второй шаг-крутящий момент двигателя
		float wheelsRPM = 0.0f;
		bool grounded = false;
		bool notOverTurn = true;
		
		foreach(WheelSet w in wheels)
		{
			if(w.powered)
			{
				wheelsRPM += w.wCollider.rpm;
				// A powered wheel in the air marks the car as possibly flipped, enabling the
				// self-righting torque below.
				if(w.wCollider.isGrounded) grounded = true;
				else notOverTurn = false;
			}
		}
		
		//Механика двигателя-это основа просчита движений машин
		//В освном обороты двигателя мы используем как сами обороты так и измернение колесиков,что колеса движутся по радиусу(2ωr = voc),где ноль-это nльютон
		if(MWheelsN > 0)
		{
			// Engine RPM uses the previous step's wheelRPM, as wheelRPM is updated afterwards.
			engineRPM = wheelRPM * gearRatio[currentGear];
			wheelRPM = wheelsRPM / MWheelsN;//Присваивание
		}
		else
		{
			wheelRPM = 0.0f;
		}
		
		//то как машина переключается с передачи на передачу,если обороты двигателя больше максимальной пороговой скости,то переключаемся на высокую скорость
		ShiftGears();
		
		//Присваивания из настроек
		float speedFactor = Mathf.InverseLerp(0.0f, topSpeed, currentSpeed);
		float speedFactorSquared = speedFactor * speedFactor;
		// Steering blends from minSteer at rest to maxSteer at top speed along a sine; at half
		// speed steerFactor is about 0.71.
		float steerFactor = Mathf.Sin( speedFactor * 90.0f * Mathf.Deg2Rad );
		
		//Тормозим и слегка замедляемся после каждого удара
		rigidbody.drag = Mathf.Lerp(0.0f, 4.0f, speedFactorSquared);
		
		//Аудио система шин
		audio.pitch = Mathf.Abs( engineRPM * maxRPMinv ) + 1.0f;
		if(audio.pitch > 2.0f) audio.pitch = 2.0f;
		
		if(!notOverTurn)
		{
			debugInfo += "\nLocal rotation: " + transform.localEulerAngles.ToString("f2");
			
			float xrot = transform.localEulerAngles.x;
			float zrot = transform.localEulerAngles.z;
			// Maps angles above 180 to negatives so that tilt can be compared by size.
			if(zrot > 180.0f) zrot -= 360.0f;
			if(xrot > 180.0f) xrot -= 360.0f;
			
			// Only tilts beyond 20 degrees get correcting torque, scaled by ten per degree.
			rigidbody.AddRelativeTorque( Mathf.Abs(xrot) > 20.0f ? -xrot * 10.0f : 0.0f, 0.0f, Mathf.Abs(zrot) > 20.0f ? -zrot * 10.0f : 0.0f, ForceMode.Acceleration);
		}
		
		if(grounded)
		{
			//Присваиваем силы машинам в отсутсвии переворотов на полигоне 
			Vector3 pressDir = Vector3.down * (1.0f - 0.5f * Mathf.Clamp01( Vector3.Dot(transform.up, Vector3.up)) );
			pressDir *= Mathf.Pow(currentSpeed, 1.2f) * downpressFx;
			rigidbody.AddForce( pressDir, ForceMode.Acceleration);
		}
		else if(rigidbody.velocity.y > 1.0f)
		{
			//Присваиваеем силы для вертикальных потолков
			rigidbody.AddForce( Vector3.down * rigidbody.velocity.y * 5.0f, ForceMode.Acceleration );
		}
		
		//Формула движения колес
		float motion = 0.0f;
		float brake = 0.0f;
		float curTorque = engineTorque * engineRatio[currentGear];
		
		if(Mathf.Abs(gasAmount) > 0.1f)
		{
			// Gas against the wheels' spin direction applies the brakes rather than reversing
			// right away.
			if(wheelRPM * gasAmount < 0.0f)	brake = brakes;
			// Above RPMLimit no drive torque is given, acting as a rev limiter.
			if(engineRPM < RPMLimit) motion = gasAmount * curTorque * 10.0f;
		}
		
		float targetSteer = Mathf.Lerp(minSteer, maxSteer, steerFactor);
		
		steer = targetSteer * steerAmount;
		
		for(int i = 0; i < WheelsN; i++)
		{
			// Drive torque fades with the squared speed fraction and reaches zero at topSpeed.
			UpdateWheel(i, handbrake, motion * (1.0f - speedFactorSquared), brake, steer);
		}
		
		//Вывод скорости и оборотов на экран
		if(uiSpeed != null) uiSpeed.text = kmPerH.ToString("f1") + "\tkm/h";
		if(uiMotorRpm != null) uiMotorRpm.text = engineRPM.ToString("f0") +"\trpm";
	}
	
	void ShiftGears() //Просчет передач
{
		if(engineRPM >= maxRPM) //Если обороты больше чем у максимального усильщика,то
	{
		int newGear = currentGear; //Присваивание максимальных передаток
			
			// Upshift selects the lowest gear whose ratio keeps RPM below maxRPM; if none
			// qualifies the gear holds.
			for(int i = 0; i < gearRatio.Length; i++)
			{
				if( wheelRPM * gearRatio[i] < maxRPM )
				{
					newGear = i;
					break;
				}
			}
			
			currentGear = newGear;
		}
		
		if(engineRPM <= MinRPM)
		{
			int newGear = currentGear;
			
			// Downshift selects the highest gear whose ratio keeps RPM above MinRPM.
			for(int i = gearRatio.Length-1; i >= 0; i--)
			{
				if(wheelRPM * gearRatio[i] > MinRPM)
				{
					newGear = i;
					break;
				}
			}
			
			currentGear = newGear;
		}
	}
	
	void UpdateWheel(int num, float handbrake, float motion, float brake, float steer)
	{
		WheelSet cWheel = wheels[num];
		if(cWheel.powered) cWheel.wCollider.motorTorque = motion;
		
		if(cWheel.steered)	//Если колеса крутятся на руле ,то
	{
		float sign = (steer == 0.0f) ? 0.0f : Mathf.Sign(steer); //Присваиваем правильный вектор на руле,при небольших отклонениях в сторону :+-
			// Handbraking steered wheels add extra angle in the turn direction, larger when moving
			// straight.
			cWheel.wCollider.steerAngle = steer +  ( (cWheel.handbraked && handbrake > 0.0f) ? minSteer * velDirDot * sign : 0.0f );
			
			cWheel.wheelaxle.rotation = cWheel.wCollider.transform.rotation *
				Quaternion.Euler(0.0f,
					cWheel.wCollider.steerAngle,
				0.0f);
		}
		
		
		// rpm times 6 converts revolutions per minute into degrees per second.
		cWheel.wheelgraphic.Rotate(cWheel.wCollider.rpm * 6.0f * Time.deltaTime,0,0, Space.Self); //Изменяем вращение колеса вдоль траектории дороги
		
		//Обработка ручников
		if(cWheel.handbraked && handbrake > brake) brake = handbrake;
		
		//Сила торможения для колес
		if(handbrake > 0.0f && !cWheel.isHandbraking)//когда входим в торможении ручником
	{
		cWheel.isHandbraking = true;
		}
		if(cWheel.isHandbraking)	//когда выходим из торможении ручником
	{
		WheelFrictionCurve swfc = cWheel.wCollider.sidewaysFriction;
			// Sideways grip drops while handbraking, more so on wheels without the handbrake, and
			// more when moving straight.
			swfc.stiffness = sideSlip * ( cWheel.handbraked ? 0.5f : 0.2f ) * (1.1f - velDirDot);
			cWheel.wCollider.sidewaysFriction = swfc;
			
			if(cWheel.handbraked)
			{
				WheelFrictionCurve fwfc = cWheel.wCollider.forwardFriction;
				fwfc.stiffness = frontSlip * 10.0f * ( 2.0f - velDirDot );
				cWheel.wCollider.forwardFriction = fwfc;
			}
			
			// Restores the base stiffness once the handbrake is released; until then the reduced
			// values stay.
			if( handbrake == 0.0f )	//топфрикшн
	{
		cWheel.isHandbraking = false;
				if(cWheel.handbraked)
				{
					WheelFrictionCurve fwfc = cWheel.wCollider.forwardFriction;
					fwfc.stiffness = frontSlip;
					cWheel.wCollider.forwardFriction = fwfc;
				}
				swfc = cWheel.wCollider.sidewaysFriction;
				swfc.stiffness = sideSlip;
				cWheel.wCollider.sidewaysFriction = swfc;
			}
		}
		
		cWheel.wCollider.brakeTorque = brake;
		
		//добавление статистики,debug информации и слида от колес
		WheelHit hit;
		cWheel.wCollider.GetGroundHit( out hit );
		cWheel.debugInfo = hit.forwardSlip.ToString("f2") + ", " + hit.sidewaysSlip.ToString("f2");
		
		if(cWheel.skidMarks) //и его время с последующим обнулением
	{
		// Trails begin only when sideways slip exceeds 2 and are full length at 4.
		cWheel.skidMarks.time = Mathf.Clamp01(0.5f * ( Mathf.Abs( hit.sidewaysSlip ) - 2.0f ));
		}
	}
	
	void SandKickup(bool inSand) //SandZone: on when entering, off when leaving
	{
		if(sandFX) sandFX.enableEmission = inSand;
	}
	
	void OnGUI() //Интерфейс
	{
		if(controlType != ControlType.Player) return;
	}
}
